/*
 * A request with no fields that triggers rebuilding the metafield dropdown from the names of all
 * non-archived records.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests
{
    public class ChargifyInsightsDistributorUpdateChargifyMetafieldRequest : IChargifyInsightsDistributorRequest, IAggregateRequest
    {
        
    }
}
