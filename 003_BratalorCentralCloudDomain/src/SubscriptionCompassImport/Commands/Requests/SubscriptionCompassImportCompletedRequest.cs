/*
 * Empty request; the aggregate accepts it only while Running and with both Compass ids set.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportCompletedRequest : ISubscriptionCompassImportRequest, IAggregateRequest
    {
        
    }
}
