/*
 * Validates and applies changes to system aggregates. Each change path loads the aggregate by
 * identifier, applies the request to it and saves it with the request and the acting user.
 * Creation instead checks the name and references, draws a new id and inserts. Name uniqueness is
 * checked through the system query handler, and category and biomarker ids through their own query
 * handlers. Image upload takes two steps: the file goes to the image repository, and the reference
 * it returns is applied as a change-image request.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Queries;
using Bratalor.Lucid.Cloud.Domain.System.Aggregate;
using Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.System.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.System.Models;
using Bratalor.Lucid.Cloud.Domain.System.Queries;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands
{
    /// <summary>
    /// Creates and changes systems: unique names, a category and biomarkers that exist, and an uploaded image.
    /// </summary>
    public class SystemCommandHandler : ISystemCommandHandler
    {
        private readonly ISystemRepository systemRepository;
        /// <summary>
        /// Used only for the name lookup in the uniqueness check.
        /// </summary>
        private readonly ISystemQueryHandler systemQueryHandler;
        /// <summary>
        /// Only creation draws ids from this generator.
        /// </summary>
        private readonly ISystemIdGenerator systemIdGenerator;
        /// <summary>
        /// Holds uploaded image files; only the upload path writes to it.
        /// </summary>
        private readonly ISystemImageRepository systemImageRepository;
        /// <summary>
        /// This and the biomarker query handler are used only by reference validation.
        /// </summary>
        private readonly ISystemCategoryOptionQueryHandler systemCategoryOptionQueryHandler;
        private readonly IBiomarkerQueryHandler biomarkerQueryHandler;

        public SystemCommandHandler(ISystemRepository systemRepository, ISystemQueryHandler systemQueryHandler, ISystemIdGenerator systemIdGenerator,
            ISystemImageRepository systemImageRepository, ISystemCategoryOptionQueryHandler systemCategoryOptionQueryHandler, IBiomarkerQueryHandler biomarkerQueryHandler)
        {
            this.systemRepository = systemRepository;
            this.systemQueryHandler = systemQueryHandler;
            this.systemIdGenerator = systemIdGenerator;
            this.systemImageRepository = systemImageRepository;
            this.systemCategoryOptionQueryHandler = systemCategoryOptionQueryHandler;
            this.biomarkerQueryHandler = biomarkerQueryHandler;
        }

        public async Task<SystemModel> HandleAsync(SystemCommand<SystemCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // A missing request fails as ArgumentNullException; creation needs no ETag, unlike the
            // change paths.
            if (command.Request == null) throw new ArgumentNullException("Request");

            // Both validations run before the id is drawn, so a rejected create never takes an id
            // from the generator.
            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateReferencesAsync(command.Request.CategoryId, command.Request.BiomarkerIds, cancellationToken).ConfigureAwait(false);

            // The new id is written onto the command's identifier, so the aggregate and the insert
            // both see it.
            command.Identifier.Id = await systemIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            var aggregate = new SystemAggregate(command.Identifier, command.Request);

            return await systemRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<SystemModel> HandleAsync(SystemCommand<SystemChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            // Changes require an ETag; an empty one fails here, before the aggregate is read.
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await systemRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The compare ignores case, so renaming Heart to HEART skips the lookup, while
            // renaming Heart to Lungs runs it.
            if (!string.Equals(aggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            // References are only checked again when they change, so ids valid when saved are not
            // re-checked on unrelated edits.
            var aggregate = aggregateWithMetadata.Aggregate;
            // A null argument tells ValidateReferencesAsync to skip that check.
            await ValidateReferencesAsync(
                aggregate.CategoryId == command.Request.CategoryId ? null : command.Request.CategoryId,
                ListMatcher.Equals(aggregate.BiomarkerIds, command.Request.BiomarkerIds) ? null : command.Request.BiomarkerIds,
                cancellationToken).ConfigureAwait(false);

            // Applied only after every check has passed, so a failed check leaves the loaded
            // aggregate unchanged.
            aggregate.Apply(command.Request);

            return await systemRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<SystemModel> HandleAsync(SystemCommand<SystemChangePublishedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await systemRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // No checks run here beyond the ETag; any rule on publishing rests with the
            // aggregate's Apply.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await systemRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<SystemModel> HandleAsync(SystemCommand<SystemRemoveImageRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await systemRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Follows the same load, apply and save path as publishing, with no other checks.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await systemRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Stores the file, then points the system at it through a change-image request.
        /// </summary>
        public async Task<SystemModel> HandleAsync(SystemCommand<SystemUploadImageRequest> command, CancellationToken cancellationToken = default)
        {
            // The null-conditional also covers a missing request, which fails under the same File
            // name.
            if (command.Request?.File == null) throw new ArgumentNullException("File");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            // Upload limit is 6,000,000 bytes, as for client images.
            if (command.Request.File.Length > 6000000)
            {
                // A file of exactly 6,000,000 bytes passes; one of 6,000,001 bytes fails here,
                // before anything is loaded or stored.
                throw new InvalidOperationException("File cannot be larger than 6,000,000 bytes");
            }

            // Loaded first so an unknown system or stale ETag fails before the file is stored.
            var aggregateWithMetadata = await systemRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The image repository stores the file under the system's identifier and returns the
            // reference placed in the request.
            var changeImageRequest = new SystemChangeImageRequest
            {
                Image = await systemImageRepository.InsertAsync(command.Identifier, command.Request.File, cancellationToken).ConfigureAwait(false)
            };
            aggregateWithMetadata.Aggregate.Apply(changeImageRequest);

            // The change-image request, not the upload request, is saved with the update, so the
            // record holds the image reference rather than the file.
            return await systemRepository.UpdateAsync(aggregateWithMetadata, changeImageRequest, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Throws when a system with this name reads back; an empty name fails before any lookup.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken)
        {
            RequiredStringValidator.Validate(name, "name");

            try
            {
                // Reaching the next line means the lookup found a system; only
                // ObjectNotFoundException, which means the name is free, is swallowed below.
                await systemQueryHandler.HandleAsync(new SystemGetByNameQuery { Name = name }, cancellationToken).ConfigureAwait(false);
                // This exception is not caught by the handler below, so it reaches the caller with
                // the name attached under the NameIsAlreadyInUse data key.
                throw new InvalidOperationException("Name '" + name + "' is already in use").AddToData("NameIsAlreadyInUse", name);
            }
            catch (ObjectNotFoundException)
            {
                // The name must not exist yet.
            }
        }

        /// <summary>
        /// A null category id, or null or empty biomarker ids, skips that check; create passes the
        /// request values, and change passes null for unchanged ones.
        /// </summary>
        private async Task ValidateReferencesAsync(string categoryId, IEnumerable<string> biomarkerIds, CancellationToken cancellationToken)
        {
            // The category is an option from the fixed list; an unknown id fails as not found.
            if (categoryId != null)
            {
                await systemCategoryOptionQueryHandler.HandleAsync(new SystemCategoryOption.Queries.SystemCategoryOptionGetByIdQuery { Id = categoryId }, cancellationToken).ConfigureAwait(false);
            }

            if (biomarkerIds != null && biomarkerIds.Any())
            {
                // Paged is false, so every matching biomarker is read in one result rather than
                // one page.
                var found = (await biomarkerQueryHandler.HandleAsync(new Biomarker.Queries.BiomarkerGetAllQuery { Ids = biomarkerIds, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
                // The requested ids are checked against the ids read back; a null Items list is
                // passed on as null.
                MissingIdsValidator.Validate("Biomarker", biomarkerIds, found?.Select(b => b.Id));
            }
        }
    }
}
