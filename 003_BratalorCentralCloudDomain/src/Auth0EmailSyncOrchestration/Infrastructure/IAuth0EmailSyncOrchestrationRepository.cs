using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates auth0 email sync orchestration runs.
    /// </summary>
    public interface IAuth0EmailSyncOrchestrationRepository : IOrchestrationRepository<Auth0EmailSyncOrchestrationIdentifier, Auth0EmailSyncOrchestrationModel>
    {
    }
}
