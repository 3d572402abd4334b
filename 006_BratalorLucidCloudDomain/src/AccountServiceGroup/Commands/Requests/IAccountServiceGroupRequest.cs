using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands.Requests;

/// <summary>
/// Marks the requests that AccountServiceGroup commands carry.
/// </summary>
public interface IAccountServiceGroupRequest : IAggregateRequest
{
}
