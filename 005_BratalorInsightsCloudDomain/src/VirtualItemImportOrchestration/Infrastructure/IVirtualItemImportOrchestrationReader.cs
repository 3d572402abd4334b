using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure
{
    /// <summary>
    /// Reads the VirtualItemImportOrchestration runs by id, as a page, or the last one.
    /// </summary>
    public interface IVirtualItemImportOrchestrationReader : IOrchestrationSequentialReader<VirtualItemImportOrchestrationModel>
    {
    }
}
