using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates subscription import orchestration runs.
    /// </summary>
    public interface ISubscriptionImportOrchestrationRepository : IOrchestrationRepository<SubscriptionImportOrchestrationIdentifier, SubscriptionImportOrchestrationModel>
    {
    }
}
