/*
 * Turns biomarker commands into aggregate changes: each handler validates the request, creates or
 * loads the aggregate, lets it apply the request and saves it through the repository, returning
 * the stored model. Name uniqueness is checked through the query handler's lookup by name before
 * creation and before a rename. Both change handlers require an ETag on the identifier before
 * loading.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands;

/// <summary>
/// Creates and changes biomarkers; names are unique among biomarkers.
/// </summary>
public class BiomarkerCommandHandler : IBiomarkerCommandHandler
{
    private readonly IBiomarkerRepository biomarkerRepository;
    private readonly IBiomarkerQueryHandler biomarkerQueryHandler;
    private readonly IBiomarkerIdGenerator biomarkerIdGenerator;

    public BiomarkerCommandHandler(IBiomarkerRepository biomarkerRepository, IBiomarkerQueryHandler biomarkerQueryHandler, IBiomarkerIdGenerator biomarkerIdGenerator)
    {
        this.biomarkerRepository = biomarkerRepository;
        this.biomarkerQueryHandler = biomarkerQueryHandler;
        this.biomarkerIdGenerator = biomarkerIdGenerator;
    }

    public async Task<BiomarkerModel> HandleAsync(BiomarkerCommand<BiomarkerCreateRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");

        // Checked before an id is taken, so a rejected create never consumes one.
        await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

        // Any id the caller put on the identifier is replaced by the generated one.
        command.Identifier.Id = await biomarkerIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

        // The constructor runs the property validators, so an invalid signature throws here, after
        // GetNextIdAsync has already run.
        var aggregate = new BiomarkerAggregate(command.Identifier, command.Request);

        return await biomarkerRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<BiomarkerModel> HandleAsync(BiomarkerCommand<BiomarkerChangeRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        // A change without an ETag is refused before anything is loaded.
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await biomarkerRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // Only a real rename is checked; otherwise the biomarker would find itself by name.
        if (!string.Equals(aggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
        {
            // The comparison above ignores case, so renaming "Alpha" to "ALPHA" skips this check
            // and goes straight to Apply.
            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
        }

        aggregateWithMetadata.Aggregate.Apply(command.Request);

        // The loaded wrapper is passed back as loaded, together with the request, so the
        // repository receives the same metadata it returned.
        return await biomarkerRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<BiomarkerModel> HandleAsync(BiomarkerCommand<BiomarkerChangePublishedRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await biomarkerRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        // No name check is needed because this request only touches Published.
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await biomarkerRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Succeeds only when the lookup fails with ObjectNotFoundException; a found biomarker becomes
    /// an InvalidOperationException carrying the name under the NameIsAlreadyInUse data key, and
    /// any other lookup failure propagates.
    /// </summary>
    private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken)
    {
        RequiredStringValidator.Validate(name, "name");

        try
        {
            await biomarkerQueryHandler.HandleAsync(new BiomarkerGetByNameQuery { Name = name }, cancellationToken).ConfigureAwait(false);
            // Thrown inside the try, but the catch only takes ObjectNotFoundException, so this
            // exception still reaches the caller.
            throw new InvalidOperationException("Name '" + name + "' is already in use").AddToData("NameIsAlreadyInUse", name);
        }
        catch (ObjectNotFoundException)
        {
            // The name must not exist yet.
        }
    }
}
