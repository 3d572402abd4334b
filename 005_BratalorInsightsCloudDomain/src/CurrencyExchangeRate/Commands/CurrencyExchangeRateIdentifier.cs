/*
 * Identifies an exchange-rate aggregate by its own Id plus the CurrencyId it belongs to. The
 * constructors set neither value, only Id, or both.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Commands
{
    public class CurrencyExchangeRateIdentifier : AggregateIdentifier
    {
        public CurrencyExchangeRateIdentifier() { }

        public CurrencyExchangeRateIdentifier(string id)
        {
            Id = id;
        }

        public CurrencyExchangeRateIdentifier(string id, string currencyId)
        {
            Id = id;
            CurrencyId = currencyId;
        }

        /// <summary>
        /// Sealed, so derived types cannot replace Id; the aggregate constructor validates both
        /// values when it is given this identifier.
        /// </summary>
        [IdentifierAttribute("CurrencyExchangeRates")]
        public sealed override string Id { get; set; }

        [IdentifierAttribute("Currencies")]
        public string CurrencyId { get; set; }
    }
}
