/*
 * Wraps a list query with a language and a nullable Archived flag for detailed product listings.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries
{
    public class InventoryProductGetAllWithDetailsQuery
    {
        public InventoryProductGetAllQuery Query { get; set; }
        public string Language { get; set; }
        public bool? Archived { get; set; }
    }
}
