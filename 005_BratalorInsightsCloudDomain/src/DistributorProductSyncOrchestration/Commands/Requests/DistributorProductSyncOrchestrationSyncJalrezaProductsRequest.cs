/*
 * Marker request with no data. Its type alone selects the handler's stock sync overload.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands.Requests
{
    public class DistributorProductSyncOrchestrationSyncJalrezaProductsRequest : IDistributorProductSyncOrchestrationRequest
    {
    }
}
