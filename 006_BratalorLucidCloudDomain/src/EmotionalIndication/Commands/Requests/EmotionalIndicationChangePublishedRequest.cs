namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class EmotionalIndicationChangePublishedRequest : IEmotionalIndicationRequest
{
}
