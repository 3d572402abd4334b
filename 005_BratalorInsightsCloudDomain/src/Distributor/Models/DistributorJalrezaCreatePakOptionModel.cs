/*
 * Couples a distributor product display summary with an optional quantity per packet for a pak
 * option.
 */
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class DistributorJalrezaCreatePakOptionModel
    {
        public DistributorProductDisplaySummaryModel Product { get; set; } = default!;
        public int? QuantityPerPacket { get; set; }
    }
}
