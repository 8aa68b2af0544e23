// Stand-in for Firebase (Firebase.FirebaseApp, DependencyStatus, Firebase.Analytics.FirebaseAnalytics): dependencies always available; prints the events it would send.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public partial class FirebaseApp
    {
        /// <summary>An already finished task: Available. A ContinueWith on it runs on the thread pool, as with the real SDK.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            AnalyticsLog.Ready();
            AnalyticsLog.Write("Firebase CheckAndFixDependenciesAsync -> Available");
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static partial class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string EventEcommercePurchase = "ecommerce_purchase";

        public static void SetAnalyticsCollectionEnabled(bool enabled) =>
            AnalyticsLog.Write("Firebase SetAnalyticsCollectionEnabled " + enabled);

        public static void LogEvent(string name) => AnalyticsLog.Write("Firebase LogEvent " + name);
    }
}
