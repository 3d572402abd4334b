using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands;

/// <summary>
/// Wraps a Distributor request with its identifier and the acting user.
/// </summary>
public class DistributorCommand<T> : AggregateCommand<DistributorIdentifier, T>
    where T : IDistributorRequest
{
    public DistributorCommand(DistributorIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
