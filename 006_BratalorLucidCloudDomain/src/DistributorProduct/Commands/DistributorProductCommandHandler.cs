/*
 * Runs each DistributorProduct command. It checks the request and identifier and validates
 * references through the distributor and the system, indication and emotional-indication query
 * handlers. It then creates or loads the aggregate, applies the request and saves it through the
 * repository. Create goes through distributor lookup, name uniqueness, reference checks, id
 * generation, construction and insert. Every other command requires an ETag, loads the aggregate
 * by its identifier and ends in UpdateAsync with the request that was applied. Rules such as
 * archive versus publish are left to the aggregate's Apply methods, and image upload stores the
 * file first, then saves a change-image request in its place.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Aggregate;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;
using Bratalor.Lucid.Cloud.Domain.Indication.Queries;
using Bratalor.Lucid.Cloud.Domain.System.Queries;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;

/// <summary>
/// Creates and changes a distributor's products. Names are unique within the distributor, and
/// every referenced section option, category, region, system and indication must exist.
/// </summary>
public class DistributorProductCommandHandler : IDistributorProductCommandHandler
{
    /// <summary>
    /// Collaborators injected through the constructor, set once and only read afterwards.
    /// </summary>
    private readonly IDistributorProductRepository distributorProductRepository;
    private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
    private readonly IDistributorProductIdGenerator distributorProductIdGenerator;
    private readonly IDistributorProductImageRepository distributorProductImageRepository;
    private readonly IDistributorQueryHandler distributorQueryHandler;
    private readonly ISystemQueryHandler systemQueryHandler;
    private readonly IIndicationQueryHandler indicationQueryHandler;
    private readonly IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler;

    public DistributorProductCommandHandler(IDistributorProductRepository distributorProductRepository, IDistributorProductQueryHandler distributorProductQueryHandler,
        IDistributorProductIdGenerator distributorProductIdGenerator, IDistributorProductImageRepository distributorProductImageRepository, IDistributorQueryHandler distributorQueryHandler,
        ISystemQueryHandler systemQueryHandler, IIndicationQueryHandler indicationQueryHandler, IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler)
    {
        this.distributorProductRepository = distributorProductRepository;
        this.distributorProductQueryHandler = distributorProductQueryHandler;
        this.distributorProductIdGenerator = distributorProductIdGenerator;
        this.distributorProductImageRepository = distributorProductImageRepository;
        this.distributorQueryHandler = distributorQueryHandler;
        this.systemQueryHandler = systemQueryHandler;
        this.indicationQueryHandler = indicationQueryHandler;
        this.emotionalIndicationQueryHandler = emotionalIndicationQueryHandler;
    }

    public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductCreateRequest> command, CancellationToken cancellationToken = default)
    {
        // A null request fails before any lookup; the distributor id is checked next because the
        // distributor query below uses it.
        if (command.Request == null) throw new ArgumentNullException("Request");
        RequiredStringValidator.Validate(command.Identifier.DistributorId, "DistributorId");

        // An unknown distributor fails as not found before anything else is checked.
        var distributor = await GetDistributorAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false);
        // Uniqueness is checked within this distributor only; ValidateNameIsNotInUseAsync treats a
        // not-found result as a free name.
        await ValidateNameIsNotInUseAsync(command.Identifier.DistributorId, command.Request.Name, cancellationToken).ConfigureAwait(false);
        // Section options, categories and regions are all checked against the one distributor
        // model fetched above, with no further query.
        ValidateDistributorReferences(distributor, command.Request.DescriptionSections, command.Request.CategoryIds, command.Request.RegionIds);
        await ValidateReferencesAsync(command.Request.SystemIds, command.Request.IndicationIds, command.Request.EmotionalIndicationIds, cancellationToken).ConfigureAwait(false);

        // An id is requested only after every check has passed, and it is written into the
        // identifier because the aggregate constructor reads Id from there.
        command.Identifier.Id = await distributorProductIdGenerator.GetNextIdAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false);

        var aggregate = new DistributorProductAggregate(command.Identifier, command.Request);

        // The repository receives the new aggregate together with the create request and the
        // acting user id.
        return await distributorProductRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangeRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        // Every change path requires an ETag on the identifier before loading; the create path
        // does not check one.
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        var aggregate = aggregateWithMetadata.Aggregate;

        // The lookup is skipped when the name is unchanged or differs only in letter case, for
        // example 'Calm' to 'CALM'; otherwise the search would find this product itself and report
        // the name as in use.
        if (!string.Equals(aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
        {
            await ValidateNameIsNotInUseAsync(aggregate.DistributorId, command.Request.Name, cancellationToken).ConfigureAwait(false);
        }

        // References are only checked again when they change, so ids valid when saved are not
        // re-checked on unrelated edits.
        var sectionIds = command.Request.DescriptionSections?.Select(s => s?.Id).ToList();
        // Only section ids are compared, so editing a section's text alone skips the distributor
        // lookup; when the ids differ, only sections are checked, with categories and regions
        // passed as null.
        if (!ListMatcher.Equals(aggregate.DescriptionSections?.Select(s => s.Id), sectionIds))
        {
            ValidateDistributorReferences(await GetDistributorAsync(aggregate.DistributorId, cancellationToken).ConfigureAwait(false), command.Request.DescriptionSections, null, null);
        }

        // An unchanged list is replaced by null, and ValidateReferencesAsync skips null or empty
        // lists, so only changed, non-empty lists cause a query.
        await ValidateReferencesAsync(
            ListMatcher.Equals(aggregate.SystemIds, command.Request.SystemIds) ? null : command.Request.SystemIds,
            ListMatcher.Equals(aggregate.IndicationIds, command.Request.IndicationIds) ? null : command.Request.IndicationIds,
            ListMatcher.Equals(aggregate.EmotionalIndicationIds, command.Request.EmotionalIndicationIds) ? null : command.Request.EmotionalIndicationIds,
            cancellationToken).ConfigureAwait(false);

        // Apply runs after all reference checks and can still throw, for example when archiving a
        // published product, in which case nothing is saved here.
        aggregate.Apply(command.Request);

        // UpdateAsync receives the wrapper returned by LoadAsync together with the applied request
        // and the acting user id.
        return await distributorProductRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangeCategoryIdsRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        // Only categories are checked, against the distributor named in the identifier; sections
        // and regions are passed as null.
        ValidateDistributorReferences(await GetDistributorAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false), null, command.Request.CategoryIds, null);
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await distributorProductRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangeRegionIdsRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        // Same flow as the category change, with only the region ids checked.
        ValidateDistributorReferences(await GetDistributorAsync(command.Identifier.DistributorId, cancellationToken).ConfigureAwait(false), null, null, command.Request.RegionIds);
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await distributorProductRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductChangePublishedRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        // No references are checked here; the aggregate itself rejects publishing an archived
        // product.
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await distributorProductRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductRemoveImageRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null) throw new ArgumentNullException("Request");
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        var aggregateWithMetadata = await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        // Clearing the image needs no reference checks, and this handler does not call the image
        // repository.
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        return await distributorProductRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Stores the file, then points the product at it through a change-image request.
    /// </summary>
    public async Task<DistributorProductModel> HandleAsync(DistributorProductCommand<DistributorProductUploadImageRequest> command, CancellationToken cancellationToken = default)
    {
        // Both a null request and a request without a file fail as ArgumentNullException.
        if (command.Request?.File == null) throw new ArgumentNullException("File");
        RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

        // The size check comes before any load or storage: a Length of exactly 6,000,000 passes
        // and 6,000,001 throws.
        if (command.Request.File.Length > 6000000)
        {
            throw new InvalidOperationException("File cannot be larger than 6,000,000 bytes");
        }

        // The product is loaded before the file is stored, so a load that throws stops before
        // anything is written to the image repository.
        var aggregateWithMetadata = await distributorProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // The image repository stores the file under this identifier and returns the image
        // reference that the change request carries.
        var changeImageRequest = new DistributorProductChangeImageRequest
        {
            Image = await distributorProductImageRepository.InsertAsync(command.Identifier, command.Request.File, cancellationToken).ConfigureAwait(false)
        };
        aggregateWithMetadata.Aggregate.Apply(changeImageRequest);

        // The change-image request, not the upload request, is what is saved with the update.
        return await distributorProductRepository.UpdateAsync(aggregateWithMetadata, changeImageRequest, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Fetches the distributor by id; what happens for an unknown id is decided by the distributor
    /// query handler.
    /// </summary>
    private Task<DistributorModel> GetDistributorAsync(string distributorId, CancellationToken cancellationToken) =>
        distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery { Id = distributorId }, cancellationToken);

    /// <summary>
    /// Here, finding a product with this name is the failure case, and an ObjectNotFoundException
    /// from the lookup is the success case.
    /// </summary>
    private async Task ValidateNameIsNotInUseAsync(string distributorId, string name, CancellationToken cancellationToken)
    {
        RequiredStringValidator.Validate(name, "name");

        try
        {
            await distributorProductQueryHandler.HandleAsync(new DistributorProductGetByNameQuery { DistributorId = distributorId, Name = name }, cancellationToken).ConfigureAwait(false);
            // This throw sits inside the try but is not an ObjectNotFoundException, so the catch
            // does not stop it; its data entry carries the name under NameIsAlreadyInUse. Any
            // other exception from the query also propagates.
            throw new InvalidOperationException("Name '" + name + "' is already in use").AddToData("NameIsAlreadyInUse", name);
        }
        catch (ObjectNotFoundException)
        {
            // The name must not exist yet within this distributor.
        }
    }

    /// <summary>
    /// Sections must use the distributor's section options, and categories and regions must be
    /// the distributor's own.
    /// </summary>
    private static void ValidateDistributorReferences(DistributorModel distributor, IEnumerable<DistributorProductDescriptionSectionModel> descriptionSections,
        IEnumerable<string> categoryIds, IEnumerable<string> regionIds)
    {
        // Each call gets a label, the requested ids and the distributor's available ids; a null
        // argument passes null as the requested ids, and a null Categories or Regions list on the
        // distributor passes null as the available ids.
        MissingIdsValidator.Validate("DistributorProductDescriptionSectionOption", descriptionSections?.Select(s => s?.Id), distributor.DescriptionSectionOptionIds);
        MissingIdsValidator.Validate("Category", categoryIds, distributor.Categories?.Select(c => c.Id));
        MissingIdsValidator.Validate("Region", regionIds, distributor.Regions?.Select(r => r.Id));
    }

    /// <summary>
    /// Each list is queried only when it is non-null and has at least one entry, with paging off so
    /// one call returns every match; the three queries run one after another and each result's ids
    /// are compared with the requested ones.
    /// </summary>
    private async Task ValidateReferencesAsync(IEnumerable<string> systemIds, IEnumerable<string> indicationIds, IEnumerable<string> emotionalIndicationIds, CancellationToken cancellationToken)
    {
        if (systemIds != null && systemIds.Any())
        {
            // When Items is null, null is passed as the found ids.
            var found = (await systemQueryHandler.HandleAsync(new SystemGetAllQuery { Ids = systemIds, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
            MissingIdsValidator.Validate("System", systemIds, found?.Select(s => s.Id));
        }

        if (indicationIds != null && indicationIds.Any())
        {
            var found = (await indicationQueryHandler.HandleAsync(new IndicationGetAllQuery { Ids = indicationIds, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
            MissingIdsValidator.Validate("Indication", indicationIds, found?.Select(i => i.Id));
        }

        if (emotionalIndicationIds != null && emotionalIndicationIds.Any())
        {
            var found = (await emotionalIndicationQueryHandler.HandleAsync(new EmotionalIndicationGetAllQuery { Ids = emotionalIndicationIds, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
            MissingIdsValidator.Validate("EmotionalIndication", emotionalIndicationIds, found?.Select(i => i.Id));
        }
    }
}
