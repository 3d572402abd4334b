/*
 * Selects one inventory product by its id within an account; each id carries an Identifier
 * attribute.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries
{
    public class InventoryProductGetByIdQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }
        [Identifier("InventoryProducts")]
        public string Id { get; set; }
    }
}
