/*
 * Holds two small shapes. The first is a shopping-cart entry naming a distributor, a product Id
 * and an optional quantity per packet. The second wraps one required Url.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class DistributorJalrezaShoppingCartProductModel
    {
        [Required] public string DistributorId { get; set; } = default!;
        [Required] public string Id { get; set; } = default!;
        public int? QuantityPerPacket { get; set; }
    }
    
    public class DistributorJalrezaShoppingCartUrlModel
    {
        [Required] public string Url { get; set; } = default!;
    }
}
