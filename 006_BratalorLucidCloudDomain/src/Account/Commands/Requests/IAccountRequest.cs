using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;

/// <summary>
/// Marks the requests that Account commands carry.
/// </summary>
public interface IAccountRequest : IAggregateRequest
{
}
