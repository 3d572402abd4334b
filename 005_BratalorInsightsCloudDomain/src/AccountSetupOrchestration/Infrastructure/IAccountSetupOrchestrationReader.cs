using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the AccountSetupOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IAccountSetupOrchestrationReader : IOrchestrationSequentialReader<AccountSetupOrchestrationModel>
    {
    }
}
