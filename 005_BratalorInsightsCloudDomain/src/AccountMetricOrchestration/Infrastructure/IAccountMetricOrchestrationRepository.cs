using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the AccountMetricOrchestration runs.
    /// </summary>
    public interface IAccountMetricOrchestrationRepository : IOrchestrationSequentialRepository<AccountMetricOrchestrationIdentifier, AccountMetricOrchestrationModel>
    {
    }
}
