using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the AccountMetricOrchestration runs.
    /// </summary>
    public interface IAccountMetricOrchestrationQueryHandler : IOrchestrationQueryHandler<AccountMetricOrchestrationModel>
    {
    }
}
