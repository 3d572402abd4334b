using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a SoftwareProductCommand can carry.
    /// </summary>
    public interface ISoftwareProductRequest : IAggregateRequest
    {
    }
}
