using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a physical product command can carry.
    /// </summary>
    public interface IPhysicalProductRequest : IAggregateRequest
    {
    }
}
