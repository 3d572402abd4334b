using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;

/// <summary>
/// Wraps a DistributorProduct request with its identifier and the acting user.
/// </summary>
public class DistributorProductCommand<T> : AggregateCommand<DistributorProductIdentifier, T>
    where T : IDistributorProductRequest
{
    public DistributorProductCommand(DistributorProductIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
