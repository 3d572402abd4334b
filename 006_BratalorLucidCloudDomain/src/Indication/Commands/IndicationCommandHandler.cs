/*
 * Turns create, change and publish commands into saved indications. Each handler checks the
 * request, then loads or builds the aggregate, lets it apply the request, and hands it with the
 * request and user id to the repository. It returns the saved model. Create and rename first ask
 * the query handler for an indication with the requested name and refuse to go on if one is found.
 * The two change commands also require an ETag on the identifier.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Indication.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Indication.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;
using Bratalor.Lucid.Cloud.Domain.Indication.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands;

/// <summary>
/// Creates and changes indications; names are unique among indications.
/// </summary>
public class IndicationCommandHandler : IIndicationCommandHandler
{
    private readonly IIndicationRepository indicationRepository;
    private readonly IIndicationQueryHandler indicationQueryHandler;
    private readonly IIndicationIdGenerator indicationIdGenerator;

    public IndicationCommandHandler(IIndicationRepository indicationRepository, IIndicationQueryHandler indicationQueryHandler, IIndicationIdGenerator indicationIdGenerator)
    {
        this.indicationRepository = indicationRepository;
        this.indicationQueryHandler = indicationQueryHandler;
        this.indicationIdGenerator = indicationIdGenerator;
    }

    public async Task<IndicationModel> HandleAsync(IndicationCommand<IndicationCreateRequest> command, CancellationToken cancellationToken = default)
    {
        // Checked here because the name check below reads Request.Name and would otherwise fail on
        // a null request.
        if (command.Request == null) throw new ArgumentNullException("Request");

        // Checked before an id is taken, so a rejected create never consumes one.
        await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

        // The generated id is written into the caller's identifier, which the aggregate
        // constructor then reads.
        command.Identifier.Id = await indicationIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

        var aggregate = new IndicationAggregate(command.Identifier, command.Request);

        return await indicationRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<IndicationModel> HandleAsync(IndicationCommand<IndicationChangeRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        // An empty ETag is refused before anything is loaded, so no change reaches the repository
        // without one.
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await indicationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // Only a real rename is checked; otherwise the indication would find itself by name.
        if (!string.Equals(aggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
        {
            // The comparison ignores case, so renaming Anxiety to ANXIETY skips the lookup and
            // goes through.
            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
        }

        // Apply throws if the request would archive a published indication; the exception leaves
        // before UpdateAsync, so nothing is saved.
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await indicationRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<IndicationModel> HandleAsync(IndicationCommand<IndicationChangePublishedRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await indicationRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await indicationRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// A lookup that finds a match means the name is taken; only ObjectNotFoundException counts as
    /// free. Any other exception from the lookup, including the one thrown here, passes out to the
    /// caller.
    /// </summary>
    private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken)
    {
        RequiredStringValidator.Validate(name, "name");

        try
        {
            await indicationQueryHandler.HandleAsync(new IndicationGetByNameQuery { Name = name }, cancellationToken).ConfigureAwait(false);
            // The name is added to the exception data under NameIsAlreadyInUse, so callers can
            // tell this refusal apart from other InvalidOperationExceptions.
            throw new InvalidOperationException("Name '" + name + "' is already in use").AddToData("NameIsAlreadyInUse", name);
        }
        catch (ObjectNotFoundException)
        {
            // The name must not exist yet.
        }
    }
}
