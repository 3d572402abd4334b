using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands;

/// <summary>
/// Wraps a EmotionalIndication request with its identifier and the acting user.
/// </summary>
public class EmotionalIndicationCommand<T> : AggregateCommand<EmotionalIndicationIdentifier, T>
    where T : IEmotionalIndicationRequest
{
    public EmotionalIndicationCommand(EmotionalIndicationIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
