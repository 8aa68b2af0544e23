/*
 * Shows a downloaded promotion image full-screen on a UI canvas, with one invisible button laid
 * over it for each promotion event. Show sizes the canvas to the texture, builds the buttons and
 * scales the container for orientation. Each button passes its Click string to HandleClick, which
 * either tears the view down and raises OnAdClosedDone or opens a link and raises
 * OnBtnClickedEvent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DordaTor
{
	public class PromotionDisplay : MonoBehaviour, IPromotionDisplay
	{
		#region IPromotionDisplay implementation

		public event System.Action<string> OnAdClosedDone;
		public event System.Action<string> OnBtnClickedEvent;

		public void Show (Promotion promotion, DeviceSpecs deviceSpecs)
		{
			// A second Show while visible is ignored, along with its promotion; only a close click
			// clears Shown.
			if (Shown) 
			{
				Debug.LogWarning("Show: Promotion is already visible");
				return;
			}

			currentPromotion = promotion;
			Texture2D texture = currentPromotion.texture;

			Shown = true;
			AdsContainer.gameObject.SetActive(true);
			AdsTint.gameObject.SetActive(true);

			// With the reference resolution equal to the texture and matchWidthOrHeight at 1, the
			// canvas scales by screen height, so texture pixels map directly to canvas units.
			AdsCanvas.referenceResolution = new Vector2(texture.width, texture.height);
			AdsContainer.sizeDelta = new Vector2(texture.width, texture.height);
			AdsContainer.GetComponent<Image>().sprite = Sprite.Create(texture, 
				new Rect(0.0f, 0.0f, texture.width, texture.height),
				new Vector2(0.5f, 0.5f));
			AdsContainer.GetComponent<Image>().preserveAspect = true;
			AdsCanvas.matchWidthOrHeight = 1.0f;

			foreach(var btn in promotion.events)
			{
				GameObject button = new GameObject(btn.Click);
				button.transform.parent = AdsContainer.transform;
				button.transform.localScale = Vector3.one;

				var img = button.AddComponent<Image>();
				var imgrctTr = img.GetComponent<RectTransform>();

				imgrctTr.anchorMax = new Vector2(0.0f, 0.0f);
				imgrctTr.anchorMin = new Vector2(0.0f, 0.0f);
				imgrctTr.pivot = new Vector2(0.0f, 0.0f);

				// BtnRect is "x,y,width,height" measured from the texture's top-left, and the
				// position flips it to the bottom-left pivot; a 1024-high texture with
				// "10,20,200,100" gives an anchored position of (10, 904).
				string[] rects = btn.BtnRect.Split(',');
				imgrctTr.sizeDelta = new Vector2(int.Parse(rects[2]), int.Parse(rects[3]));
				imgrctTr.anchoredPosition = new Vector2(int.Parse(rects[0]),
					texture.height - int.Parse(rects[1]) - int.Parse(rects[3]));

				// Alpha 0 makes the button an invisible hit area over the image.
				Color clr = Color.white;
				clr.a = 0.0f;
				img.color = clr;

				var statelessBtn = button.AddComponent<Button>();
				statelessBtn.onClick.AddListener(() => {
					HandleClick(btn.Click);
				});
			}

			if (deviceSpecs.IsLandscape)
			{
				// x and y are set to 0.05 under full size on every show, so repeated shows do not
				// shrink it further.
				AdsContainer.localScale = new Vector3(1f - 0.05f, 1f - 0.05f , AdsContainer.localScale.z);
			}
			else
			{
				// Example: an 800x1200 texture (0.667) and an AspectRatio of 0.5 give a ratio of
				// 1.333, so x and y scale to 1.283 and z to 1.333.
				float originalAspectRatio = (float)texture.width / texture.height;
				float ratio = originalAspectRatio / deviceSpecs.AspectRatio ;
				AdsContainer.localScale = new Vector3(ratio - 0.05f, ratio - 0.05f , ratio);
			}

		}

		#endregion

		#region private

		private void HandleClick(string type)
		{
			if (type.Contains("close"))
			{
				Shown = false;
				// Destroy is deferred to the end of the frame, so childCount stays fixed during
				// the loop and every button child is removed.
				for(int i = 0; i < AdsContainer.transform.childCount; i++)
				{
					Destroy(AdsContainer.transform.GetChild(i).gameObject);
				}
				if (OnAdClosedDone!=null)
					OnAdClosedDone("InHouse");
				AdsContainer.gameObject.SetActive(false);
				AdsTint.gameObject.SetActive(false);
				currentPromotion = null;
			}
			else if (type.Contains("http")
				|| type.Contains("itms")
				|| type.Contains("itms-app"))
			{
				OpenURL(type);
				if (OnBtnClickedEvent!=null)
					OnBtnClickedEvent("InHouse");
				Debug.LogFormat("Clicked URL: {0}", type);
			}
			else if (type.StartsWith("market://"))
			{
				// Referral params are appended only in this branch, taken from the promotion that
				// is still on screen.
				if (currentPromotion!=null)
					type += currentPromotion.ReferralURLParams;
				OpenURL(type);
				if (OnBtnClickedEvent!=null)
					OnBtnClickedEvent("InHouse");
				Debug.LogFormat("Clicked URL: {0}", type);			
			}
			else
			{
				if (OnBtnClickedEvent!=null)
					OnBtnClickedEvent("InHouse");
				Debug.Log("click type : " + type);
			}
		}

		public void OpenURL(string url)
		{
			// Unity's null check on the component: an assigned age gate handles the opening, and
			// otherwise the URL opens directly.
			if (ageGate)
				ageGate.VerifyAndOpenURL(url);
			else
				Application.OpenURL(url);
		}

		void Awake()
		{
			// These checks only log; Show and HandleClick use the references without checking them
			// again.
			if (!AdsCanvas)
			{
				Debug.LogError("AdsCanvas not found!");
			}
			if (!AdsContainer)
			{
				Debug.LogError("AdsContainer not found!");
			}
			if (!AdsTint)
			{
				Debug.LogError("AdsTint not found!");
			}
		}

		#endregion

		#region serialized properties

		[SerializeField]
		protected CanvasScaler AdsCanvas;
		[SerializeField]
		protected RectTransform AdsContainer;
		[SerializeField]
		protected RectTransform AdsTint;
		[SerializeField]
		protected CrossPromoAgeGate ageGate;

		#endregion

		#region private properties

		private bool Shown;
		private Promotion currentPromotion;

		#endregion
	}
}
