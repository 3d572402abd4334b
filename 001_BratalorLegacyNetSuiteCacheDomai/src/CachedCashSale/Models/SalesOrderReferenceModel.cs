namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models
{
    /// <summary>
    /// Reference to a sales order in connected tool.
    /// </summary>
    public class SalesOrderReferenceModel
    {
        /// <summary>
        /// Unique ID of sales order in connected tool.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Sales order name.
        /// </summary>
        public string? Name { get; set; }
    }
}
