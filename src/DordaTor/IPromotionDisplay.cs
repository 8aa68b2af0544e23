/*
 * Declares a view that shows a promotion and reports its button clicks and its closing.
 */
namespace DordaTor
{
	internal interface IPromotionDisplay
	{
		event System.Action<string> OnAdClosedDone;
		event System.Action<string> OnBtnClickedEvent;

		void Show (Promotion promotion, DeviceSpecs deviceSpecs);
	}
}
