using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCurrency.Queries
{
    /// <summary>
    /// Currencies can be listed only by deletion state and paging, with no id or date filters.
    /// </summary>
    [Identifier("CachedCurrencies")]
    public class CachedCurrencyGetAllQuery
    {
        /// <summary>
        /// Only deleted or not deleted aggregates
        /// </summary>
        public bool? IsDeleted { get; set; }

        /// <summary>
        /// Gets or sets the page parameters to support pagination.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }
    }
}
