/*
 * Handles three commands: create, change, and change-published. Each command must carry a request.
 * The two change commands also need an ETag; they load the aggregate, apply the request to it and
 * save it with the request and the acting user's id. Name uniqueness is tested by asking the query
 * handler for the name and treating ObjectNotFoundException as proof that the name is free.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Aggregate;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Commands;

/// <summary>
/// Creates and changes emotional indications; names are unique among emotional indications.
/// </summary>
public class EmotionalIndicationCommandHandler : IEmotionalIndicationCommandHandler
{
    private readonly IEmotionalIndicationRepository emotionalIndicationRepository;
    private readonly IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler;
    private readonly IEmotionalIndicationIdGenerator emotionalIndicationIdGenerator;

    public EmotionalIndicationCommandHandler(IEmotionalIndicationRepository emotionalIndicationRepository, IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler, IEmotionalIndicationIdGenerator emotionalIndicationIdGenerator)
    {
        this.emotionalIndicationRepository = emotionalIndicationRepository;
        this.emotionalIndicationQueryHandler = emotionalIndicationQueryHandler;
        this.emotionalIndicationIdGenerator = emotionalIndicationIdGenerator;
    }

    public async Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationCommand<EmotionalIndicationCreateRequest> command, CancellationToken cancellationToken = default)
    {
        // A missing request is rejected before any read or id generation.
        if (command.Request == null) throw new ArgumentNullException("Request");

        // Checked before an id is taken, so a rejected create never consumes one.
        await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

        // The generated id is written into the command's identifier, which is then used to build
        // the aggregate and is passed to the repository.
        command.Identifier.Id = await emotionalIndicationIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

        // The constructor validates Id and Name again and starts the indication neither archived
        // nor published.
        var aggregate = new EmotionalIndicationAggregate(command.Identifier, command.Request);

        return await emotionalIndicationRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationCommand<EmotionalIndicationChangeRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        // A change needs the caller's ETag, which reaches the repository inside the identifier.
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await emotionalIndicationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // Only a real rename is checked; otherwise the emotional indication would find itself by name.
        if (!string.Equals(aggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
        {
            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
        }

        // Apply throws if the request would archive a published indication, and nothing is saved
        // in that case.
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await emotionalIndicationRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationCommand<EmotionalIndicationChangePublishedRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await emotionalIndicationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        // Apply throws when asked to publish an archived indication, before UpdateAsync is
        // reached.
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await emotionalIndicationRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken)
    {
        // A null or empty name fails here, before the query handler is called.
        RequiredStringValidator.Validate(name, "name");

        try
        {
            await emotionalIndicationQueryHandler.HandleAsync(new EmotionalIndicationGetByNameQuery { Name = name }, cancellationToken).ConfigureAwait(false);
            // Reached only when the lookup found an indication. This exception is not an
            // ObjectNotFoundException, so the catch below lets it through; the name goes to
            // AddToData under the NameIsAlreadyInUse key.
            throw new InvalidOperationException("Name '" + name + "' is already in use").AddToData("NameIsAlreadyInUse", name);
        }
        catch (ObjectNotFoundException)
        {
            // The name must not exist yet.
        }
    }
}
