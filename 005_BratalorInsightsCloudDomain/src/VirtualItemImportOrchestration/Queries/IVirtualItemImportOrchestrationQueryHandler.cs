using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Queries
{
    /// <summary>
    /// The shared orchestration queries for the VirtualItemImportOrchestration runs.
    /// </summary>
    public interface IVirtualItemImportOrchestrationQueryHandler : IOrchestrationQueryHandler<VirtualItemImportOrchestrationModel>
    {
    }
}
