/*
 * Write side for emotional indications, with one overload per request type wrapped in
 * EmotionalIndicationCommand. Create, change and change-published each return the resulting
 * EmotionalIndicationModel, so the caller gets the new state back from the command itself.
 */
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands;

public interface IEmotionalIndicationCommandHandler
{
    Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationCommand<EmotionalIndicationCreateRequest> command, CancellationToken cancellationToken = default);
    Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationCommand<EmotionalIndicationChangeRequest> command, CancellationToken cancellationToken = default);
    Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationCommand<EmotionalIndicationChangePublishedRequest> command, CancellationToken cancellationToken = default);
}
