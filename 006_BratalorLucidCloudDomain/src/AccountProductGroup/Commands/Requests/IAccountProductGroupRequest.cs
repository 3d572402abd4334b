using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands.Requests;

/// <summary>
/// Marks the requests that AccountProductGroup commands carry.
/// </summary>
public interface IAccountProductGroupRequest : IAggregateRequest
{
}
