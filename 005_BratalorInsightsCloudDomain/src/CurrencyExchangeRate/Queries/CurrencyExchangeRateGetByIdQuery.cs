/*
 * Asks the reader for one stored rate by its day-key Id and CurrencyId. Both are marked as
 * CurrencyExchangeRates identifiers.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.CurrencyExchangeRate.Queries
{
    public class CurrencyExchangeRateGetByIdQuery
    {
        [Identifier("CurrencyExchangeRates")]
        public string Id { get; set; }
        [Identifier("CurrencyExchangeRates")]
        public string CurrencyId { get; set; }
    }
}
