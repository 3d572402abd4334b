/*
 * Rerun request carrying only the Force flag, which is false unless set.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    public class SubscriptionInsightsImportRerunRequest : ISubscriptionInsightsImportRequest
    {
        public SubscriptionInsightsImportRerunRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }
    }
}
