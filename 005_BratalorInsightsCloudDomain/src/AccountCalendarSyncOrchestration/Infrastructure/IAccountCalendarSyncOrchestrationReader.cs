using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the AccountCalendarSyncOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IAccountCalendarSyncOrchestrationReader : IOrchestrationSequentialReader<AccountCalendarSyncOrchestrationModel>
    {
    }
}
