using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models
{
    /// <summary>
    /// Only used when <see cref="PaymentMethod"/> is Visa, MC, Discover, or AmericanExpress.
    /// </summary>
    public class CashSaleCreditCardModel
    {
        /// <summary>
        /// The first name and last name from the credit card, and not the bill to.
        /// </summary>
        public string NameOnCard { get; set; }

        /// <summary>
        /// Holds whatever card number text the source record carries; nothing here masks or checks
        /// its format.
        /// </summary>
        public string Number { get; set; }

        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// False when the card charge was not approved, or when the record never set this flag.
        /// </summary>
        public bool Approved { get; set; }

        public CreditCardProcessorReferenceModel Processor { get; set; }
    }
}
