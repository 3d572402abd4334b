using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the AccountCalendarSyncOrchestration runs.
    /// </summary>
    public interface IAccountCalendarSyncOrchestrationRepository : IOrchestrationSequentialRepository<AccountCalendarSyncOrchestrationIdentifier, AccountCalendarSyncOrchestrationModel>
    {
    }
}
