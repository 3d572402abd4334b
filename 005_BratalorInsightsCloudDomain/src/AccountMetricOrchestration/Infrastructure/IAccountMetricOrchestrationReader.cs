using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the AccountMetricOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IAccountMetricOrchestrationReader : IOrchestrationSequentialReader<AccountMetricOrchestrationModel>
    {
    }
}
