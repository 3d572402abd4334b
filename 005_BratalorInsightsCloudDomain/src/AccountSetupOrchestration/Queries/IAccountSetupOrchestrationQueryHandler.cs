using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the AccountSetupOrchestration runs.
    /// </summary>
    public interface IAccountSetupOrchestrationQueryHandler : IOrchestrationQueryHandler<AccountSetupOrchestrationModel>
    {
    }
}
