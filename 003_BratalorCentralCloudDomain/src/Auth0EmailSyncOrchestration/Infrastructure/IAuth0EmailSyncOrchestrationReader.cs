using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored auth0 email sync orchestration runs.
    /// </summary>
    public interface IAuth0EmailSyncOrchestrationReader : IOrchestrationSequentialReader<Auth0EmailSyncOrchestrationModel>
    {
    }
}
