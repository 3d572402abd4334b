/*
 * Request to add a Compass import; it carries no fields.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportAddRequest : ISubscriptionCompassImportRequest, IAggregateRequest
    {
        
    }
}
