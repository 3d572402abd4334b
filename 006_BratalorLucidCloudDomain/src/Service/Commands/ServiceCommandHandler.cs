/*
 * Runs each service command in the same order: check the request and, for changes, the ETag; load
 * or build the aggregate; apply the request; then insert or update through the repository, which
 * returns the saved model. Name uniqueness is checked through the service query handler, and
 * indication ids through the two indication query handlers, before the aggregate is touched.
 * Uploads store the file first and then follow the same path as a change-image request.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;
using Bratalor.Lucid.Cloud.Domain.Indication.Queries;
using Bratalor.Lucid.Cloud.Domain.Service.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Service.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands
{
    /// <summary>
    /// Creates and changes services: unique names, indications that exist, and an uploaded image.
    /// </summary>
    public class ServiceCommandHandler : IServiceCommandHandler
    {
        /// <summary>
        /// Saves and loads aggregates; its insert and update results are what every handler
        /// returns.
        /// </summary>
        private readonly IServiceRepository serviceRepository;
        private readonly IServiceQueryHandler serviceQueryHandler;
        private readonly IServiceIdGenerator serviceIdGenerator;
        private readonly IServiceImageRepository serviceImageRepository;
        private readonly IIndicationQueryHandler indicationQueryHandler;
        private readonly IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler;

        public ServiceCommandHandler(IServiceRepository serviceRepository, IServiceQueryHandler serviceQueryHandler, IServiceIdGenerator serviceIdGenerator,
            IServiceImageRepository serviceImageRepository, IIndicationQueryHandler indicationQueryHandler, IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler)
        {
            this.serviceRepository = serviceRepository;
            this.serviceQueryHandler = serviceQueryHandler;
            this.serviceIdGenerator = serviceIdGenerator;
            this.serviceImageRepository = serviceImageRepository;
            this.indicationQueryHandler = indicationQueryHandler;
            this.emotionalIndicationQueryHandler = emotionalIndicationQueryHandler;
        }

        public async Task<ServiceModel> HandleAsync(ServiceCommand<ServiceCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");

            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateIndicationIdsAsync(command.Request.IndicationIds, command.Request.EmotionalIndicationIds, cancellationToken).ConfigureAwait(false);

            // Generated only after both checks pass, so a rejected create requests no id; any id
            // the caller set on the identifier is overwritten.
            command.Identifier.Id = await serviceIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            var aggregate = new ServiceAggregate(command.Identifier, command.Request);

            return await serviceRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ServiceModel> HandleAsync(ServiceCommand<ServiceChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            // Every handler that changes an existing service requires an ETag here, before
            // loading; creates do not.
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await serviceRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Compared with invariant culture ignoring case, so a rename from "Massage" to
            // "massage" does no lookup, while "Massage" to "Massages" must find no service with
            // the new name.
            if (!string.Equals(aggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            // Ids are only checked again when a list changes, so ids valid when saved are not
            // re-checked on unrelated edits.
            var aggregate = aggregateWithMetadata.Aggregate;
            // An unchanged list is passed as null, which ValidateIndicationIdsAsync skips; for
            // example, an unchanged indication list with a new emotional list only queries
            // emotional indications.
            await ValidateIndicationIdsAsync(
                ListMatcher.Equals(aggregate.IndicationIds, command.Request.IndicationIds) ? null : command.Request.IndicationIds,
                ListMatcher.Equals(aggregate.EmotionalIndicationIds, command.Request.EmotionalIndicationIds) ? null : command.Request.EmotionalIndicationIds,
                cancellationToken).ConfigureAwait(false);

            // Applied only after all lookups pass, so a rejected name or id leaves the loaded
            // aggregate untouched; the aggregate can still refuse to archive a published service.
            aggregate.Apply(command.Request);

            return await serviceRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ServiceModel> HandleAsync(ServiceCommand<ServiceChangePublishedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await serviceRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // No lookups are needed; the aggregate alone refuses to publish an archived service.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await serviceRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Clears only the image reference on the service; nothing is removed from the image
        /// repository here.
        /// </summary>
        public async Task<ServiceModel> HandleAsync(ServiceCommand<ServiceRemoveImageRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException("Request");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregateWithMetadata = await serviceRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await serviceRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Stores the file, then points the service at it through a change-image request.
        /// </summary>
        public async Task<ServiceModel> HandleAsync(ServiceCommand<ServiceUploadImageRequest> command, CancellationToken cancellationToken = default)
        {
            // A null request and a request without a file both throw with the parameter name File.
            if (command.Request?.File == null) throw new ArgumentNullException("File");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            // Upload limit is 6,000,000 bytes, as for client images.
            if (command.Request.File.Length > 6000000)
            {
                // The check uses greater-than, so a file of exactly 6,000,000 bytes is accepted
                // and one of 6,000,001 bytes is refused.
                throw new InvalidOperationException("File cannot be larger than 6,000,000 bytes");
            }

            // Loaded first so an unknown service or stale ETag fails before the file is stored.
            var aggregateWithMetadata = await serviceRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The image repository is given the service identifier and the file and returns the
            // reference, which is wrapped in a change-image request so the aggregate sets its
            // image the same way a direct change would.
            var changeImageRequest = new ServiceChangeImageRequest
            {
                Image = await serviceImageRepository.InsertAsync(command.Identifier, command.Request.File, cancellationToken).ConfigureAwait(false)
            };
            aggregateWithMetadata.Aggregate.Apply(changeImageRequest);

            // The repository records the change-image request holding the reference, not the
            // upload request with the file stream.
            return await serviceRepository.UpdateAsync(aggregateWithMetadata, changeImageRequest, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// A successful lookup means the name exists, so the method throws; it returns normally
        /// only when the lookup reports not found.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken)
        {
            // Checks the name with the required-string validator before any lookup.
            RequiredStringValidator.Validate(name, "name");

            try
            {
                await serviceQueryHandler.HandleAsync(new ServiceGetByNameQuery { Name = name }, cancellationToken).ConfigureAwait(false);
                // Thrown inside the try but not caught, because the catch below takes only
                // ObjectNotFoundException.
                throw new InvalidOperationException("Name '" + name + "' is already in use").AddToData("NameIsAlreadyInUse", name);
            }
            catch (ObjectNotFoundException)
            {
                // The name must not exist yet.
            }
        }

        /// <summary>
        /// Null or empty lists are skipped without a query, which is how the change handler leaves
        /// unchanged lists unchecked.
        /// </summary>
        private async Task ValidateIndicationIdsAsync(IEnumerable<string> indicationIds, IEnumerable<string> emotionalIndicationIds, CancellationToken cancellationToken)
        {
            if (indicationIds != null && indicationIds.Any())
            {
                // Paged is false, so every matching indication is read into one result; the
                // requested ids and the ids that came back go to the missing-ids validator.
                var found = (await indicationQueryHandler.HandleAsync(new Indication.Queries.IndicationGetAllQuery { Ids = indicationIds, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
                MissingIdsValidator.Validate("Indication", indicationIds, found?.Select(i => i.Id));
            }

            if (emotionalIndicationIds != null && emotionalIndicationIds.Any())
            {
                var found = (await emotionalIndicationQueryHandler.HandleAsync(new EmotionalIndication.Queries.EmotionalIndicationGetAllQuery { Ids = emotionalIndicationIds, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
                MissingIdsValidator.Validate("EmotionalIndication", emotionalIndicationIds, found?.Select(i => i.Id));
            }
        }
    }
}
