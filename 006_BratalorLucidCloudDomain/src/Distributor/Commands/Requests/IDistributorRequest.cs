using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests;

/// <summary>
/// Marks the requests that Distributor commands carry.
/// </summary>
public interface IDistributorRequest : IAggregateRequest
{
}
