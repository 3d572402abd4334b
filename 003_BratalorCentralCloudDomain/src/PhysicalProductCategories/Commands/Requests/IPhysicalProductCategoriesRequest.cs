using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a physical product categories command can carry.
    /// </summary>
    public interface IPhysicalProductCategoriesRequest : IAggregateRequest
    {
    }
}
