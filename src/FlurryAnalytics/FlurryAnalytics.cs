/*
 * Declares enums for event-recording outcomes, logging verbosity and user gender.
 */
namespace FlurryAnalytics
{
	public enum EventRecordStatus
	{
		Failed,
		Recorded,
		UniqueCountExceeded,
		ParamsCountExceeded,
		LogCountExceeded,
		LoggingDelayed
	}
	public enum LogLevel
	{
		None,
		CriticalOnly,
		Debug,
		All
	}
	public enum UserGender
	{
		None,
		Male,
		Female
	}
}
