/*
 * Holds two flags for creating a subscription import, Full and SkipCompleted. The constructor sets
 * both to false, so callers must opt in to each.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models
{
    public class SubscriptionImportCreateInputModel
    {
        public SubscriptionImportCreateInputModel()
        {
            Full = false;
            SkipCompleted = false;
        }

        public bool Full { get; set; }

        public bool SkipCompleted { get; set; }
    }
}
