// Stand-in for Fabric Answers (Fabric.Answers.Answers): prints the purchase it would send.
using System.Globalization;

namespace Fabric.Answers
{
    public partial class Answers
    {
        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null) =>
            AnalyticsLog.Write("Answers LogPurchase " + itemName + " price=" + price?.ToString(CultureInfo.InvariantCulture) +
                               " currency=" + currency + " success=" + success);
    }
}
