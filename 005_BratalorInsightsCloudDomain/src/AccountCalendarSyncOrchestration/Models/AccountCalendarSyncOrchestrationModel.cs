/*
 * Extends the shared orchestration model with a Progress record for calendar sync runs.
 */
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models
{
    public class AccountCalendarSyncOrchestrationModel : OrchestrationModel
    {
        public AccountCalendarSyncOrchestrationProgressModel Progress { get; set; }
    }
}
