using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a VectorCommand can carry.
    /// </summary>
    public interface IVectorRequest : IAggregateRequest
    {
    }
}
