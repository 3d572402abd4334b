/*
 * Request asking for a Compass import to be processed; it carries no fields.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportProcessRequest : ISubscriptionCompassImportRequest, IAggregateRequest
    {
        
    }
}
