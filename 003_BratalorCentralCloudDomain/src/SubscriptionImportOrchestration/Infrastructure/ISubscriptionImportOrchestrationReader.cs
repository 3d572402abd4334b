using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored subscription import orchestration runs.
    /// </summary>
    public interface ISubscriptionImportOrchestrationReader : IOrchestrationSequentialReader<SubscriptionImportOrchestrationModel>
    {
    }
}
