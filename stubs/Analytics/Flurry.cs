// Stand-in for Flurry analytics (FlurryAnalytics.Flurry, FlurryAndroid, FlurryIOS; the project itself declares its enums): prints what it would send.
namespace FlurryAnalytics
{
    public static partial class FlurryAndroid
    {
        public static void SetLogEnabled(bool enabled) => AnalyticsLog.Write("Flurry Android SetLogEnabled " + enabled);

        public static void SetReportLocation(bool report) => AnalyticsLog.Write("Flurry Android SetReportLocation " + report);
    }

    public static partial class FlurryIOS
    {
        public static void SetDebugLogEnabled(bool enabled) => AnalyticsLog.Write("Flurry iOS SetDebugLogEnabled " + enabled);
    }

    public partial class Flurry
    {
        private static readonly Flurry instance = new Flurry();

        private Flurry() { }

        public static Flurry Instance => instance;

        /// <summary>This is an Android build, so the Android key is the one used.</summary>
        public void StartSession(string iosApiKey, string androidApiKey) =>
            AnalyticsLog.Write("Flurry StartSession " + androidApiKey);
    }
}
