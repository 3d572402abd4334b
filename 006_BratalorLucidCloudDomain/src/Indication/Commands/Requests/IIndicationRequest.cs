using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;

/// <summary>
/// Marks the requests that Indication commands carry.
/// </summary>
public interface IIndicationRequest : IAggregateRequest
{
}
