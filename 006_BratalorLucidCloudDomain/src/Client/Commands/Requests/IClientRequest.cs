using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;

/// <summary>
/// Marks the requests that Client commands carry.
/// </summary>
public interface IClientRequest : IAggregateRequest
{
}
