/*
 * Request to rerun a Compass import. Force defaults to false unless the caller sets it.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportRerunRequest : ISubscriptionCompassImportRequest, IAggregateRequest
    {
        public SubscriptionCompassImportRerunRequest()
        {
            Force = false;
        }
        
        public bool Force { get; set; }
    }
}
