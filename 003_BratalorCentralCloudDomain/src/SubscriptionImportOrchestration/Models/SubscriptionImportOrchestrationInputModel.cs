/*
 * Input for an orchestration run: two optional dates, which stay null until set, and
 * SkipCompleted.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models
{
    public class SubscriptionImportOrchestrationInputModel
    {
        public SubscriptionImportOrchestrationInputModel()
        {
            // Starts as true, while the create input model's SkipCompleted starts as false.
            SkipCompleted = true;
        }

        public DateTime? CheckOnOrAfter { get; set; }

        public DateTime? CheckBefore { get; set; }

        public bool SkipCompleted { get; set; }
    }
}
