/*
 * Pairs an external product id with whether that product is in stock. Both fields are marked
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models
{
    public  class  ExternalProductStockModel
    {
        [Required]
        public string ExternalProductId  { get; set; }
        
        [Required]
        public bool InStock { get; set; }
    }
}
