/*
 * Carries the parameters for listing an account's inventory products: a required account id plus
 * optional paging, id and distributor filters.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries
{
    [Identifier("InventoryProducts")]
    public class InventoryProductGetAllQuery
    {
        public InventoryProductGetAllQuery()
        {
            // Paged starts true for every new query, so it stays on unless a caller clears it.
            Paged = true;
        }

        [Required]
        public string AccountId { get; set; }
        public PageParametersModel PageParameters { get; set; }
        public IEnumerable<string> Ids { get; set; }
        public string DistributorId { get; set; }
        public bool Paged { get; set; }
    }
}
