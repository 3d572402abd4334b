using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the Auth0EmailSyncOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IAuth0EmailSyncOrchestrationReader : IOrchestrationSequentialReader<Auth0EmailSyncOrchestrationModel>
    {
    }
}
