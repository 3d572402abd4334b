using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the AccountSetupOrchestration runs.
    /// </summary>
    public interface IAccountSetupOrchestrationRepository : IOrchestrationSequentialRepository<AccountSetupOrchestrationIdentifier, AccountSetupOrchestrationModel>
    {
    }
}
