using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;

/// <summary>
/// Marks the requests that EmotionalIndication commands carry.
/// </summary>
public interface IEmotionalIndicationRequest : IAggregateRequest
{
}
