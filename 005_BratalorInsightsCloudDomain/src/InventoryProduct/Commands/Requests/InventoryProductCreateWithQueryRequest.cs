/*
 * Wraps a distributor product query; each match not already in the account's inventory is
 * inserted.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests
{
    public class InventoryProductCreateWithQueryRequest : IInventoryProductRequest
    {
        [Required]
        public DistributorProductGetAllQuery Query { get; set; }
    }
}
