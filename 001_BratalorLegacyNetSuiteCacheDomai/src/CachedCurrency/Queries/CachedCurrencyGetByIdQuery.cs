using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Queries
{
    /// <summary>
    /// Looks up one cached currency by id.
    /// </summary>
    public class CachedCurrencyGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the cached currency to retrieve.
        /// </summary>
        [Identifier("CachedCurrencies")]
        public string Id { get; set; }
    }
}
