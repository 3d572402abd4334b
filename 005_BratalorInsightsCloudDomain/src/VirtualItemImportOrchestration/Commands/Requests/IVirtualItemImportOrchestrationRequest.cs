using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a VirtualItemImportOrchestrationCommand can carry.
    /// </summary>
    public interface IVirtualItemImportOrchestrationRequest : IAggregateRequest
    {
    }
}
