using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the Auth0EmailSyncOrchestration runs.
    /// </summary>
    public interface IAuth0EmailSyncOrchestrationRepository : IOrchestrationSequentialRepository<Auth0EmailSyncOrchestrationIdentifier, Auth0EmailSyncOrchestrationModel>
    {
    }
}
