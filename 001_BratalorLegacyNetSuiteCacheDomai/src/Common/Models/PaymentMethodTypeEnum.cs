namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models
{
    public enum PaymentMethodTypeEnum
    {
        /// <summary>
        /// The explicit values are not in order; each number must be kept as it is.
        /// </summary>
        AmericanExpress = 6,
        Discover = 3,
        MasterCard = 4,
        Visa = 5,

        /// <summary>
        /// Token variants use their own values, 9 to 12, apart from the plain card types.
        /// </summary>
        AmericanExpressToken = 12,
        DiscoverToken = 11,
        MasterCardToken = 10,
        VisaToken = 9,

        CybersourceShopify = 13,
        /// <summary>
        /// Payment method value in NetSuite logic from
        /// _customWorkFlows.js in SCIS.
        /// </summary>
        InsightsStripe = 28,
        /// <summary>
        /// Payment method value in NetSuite logic from
        /// _customWorkFlows.js in SCIS.
        /// </summary>
        CybersourceDirect = 27,
        PayPal = 7,

        /// <summary>
        /// A fixed sentinel, well away from the other values, for a method that maps to none of
        /// them.
        /// </summary>
        Unknown = 999
    }
}
