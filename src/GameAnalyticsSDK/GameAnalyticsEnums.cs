namespace GameAnalyticsSDK
{
	/// <summary>
	/// Progression statuses - progression attempt outcome - used with add progression event
	/// </summary>
	public enum GAProgressionStatus
	{
		Undefined = 0,
		Start = 1,
		/// <summary>
		/// Implicit values continue from Start, so Complete is 2 and Fail is 3.
		/// </summary>
		Complete,
		Fail
	};

	/// <summary>
	/// Resource flow types - resource flow direction - used with event
	/// </summary>
	public enum GAResourceFlowType
	{
		Undefined = 0,
		/// <summary>
		/// Source is 1 and Sink is 2, following Undefined = 0.
		/// </summary>
		Source, // Soft currency entering user balance
		Sink // Soft currency exiting user balance
	};
	
	/// <summary>
	/// Error severities - type of game error in error event.
	/// </summary>
	public enum GAErrorSeverity
	{
		Undefined = 0,
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Critical = 5
	};
	
	/// <summary>
	/// Genders - used in gender event
	/// </summary>
	public enum GAGender
	{
		Undefined = 0,
		/// <summary>
		/// Lowercase names are kept as they are; the values 1 and 2 are explicit.
		/// </summary>
		male = 1,
		female = 2
	};
};
