using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

/// <summary>
/// Marks the requests that DistributorProduct commands carry.
/// </summary>
public interface IDistributorProductRequest : IAggregateRequest
{
}
