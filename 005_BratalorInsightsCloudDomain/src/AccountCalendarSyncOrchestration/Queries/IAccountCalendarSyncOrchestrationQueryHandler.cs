using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the AccountCalendarSyncOrchestration runs.
    /// </summary>
    public interface IAccountCalendarSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<AccountCalendarSyncOrchestrationModel>
    {
    }
}
