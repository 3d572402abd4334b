/*
 * Selects one inventory product by id within an account, like the plain by-id query, plus a
 * language.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries
{
    public class InventoryProductGetByIdWithDetailsQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }
        [Identifier("InventoryProducts")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
