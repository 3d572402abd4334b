using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates the VirtualItemImportOrchestration runs.
    /// </summary>
    public interface IVirtualItemImportOrchestrationRepository : IOrchestrationSequentialRepository<VirtualItemImportOrchestrationIdentifier, VirtualItemImportOrchestrationModel>
    {
    }
}
