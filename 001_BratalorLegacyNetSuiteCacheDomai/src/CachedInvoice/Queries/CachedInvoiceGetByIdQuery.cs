using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedInvoice.Queries
{
    /// <summary>
    /// Looks up one cached invoice by id.
    /// </summary>
    public class CachedInvoiceGetByIdQuery
    {
        /// <summary>
        /// Gets or sets the id of the cached invoice to retrieve.
        /// </summary>
        [Identifier("CachedInvoices")]
        public string Id { get; set; }
    }
}
