/*
 * Runs the create and change commands for dosage types. Create rejects a missing request and
 * checks that the name is not taken. It then writes a freshly generated id into the command's
 * identifier, builds the aggregate from it and inserts it. Change loads the stored aggregate and
 * re-checks uniqueness only when the new name differs ignoring case. It then applies the request
 * and updates through the repository with the loaded wrapper.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Aggregate;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DosageType.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Commands
{
    public class DosageTypeCommandHandler : IDosageTypeCommandHandler
    {
        private readonly IDosageTypeRepository dosageTypeRepository;
        private readonly IDosageTypeReader dosageTypeReader;
        private readonly IDosageTypeIdGenerator dosageTypeIdGenerator;

        public DosageTypeCommandHandler(IDosageTypeRepository dosageTypeRepository, IDosageTypeReader dosageTypeReader, IDosageTypeIdGenerator dosageTypeIdGenerator)
        {
            this.dosageTypeRepository = dosageTypeRepository;
            this.dosageTypeReader = dosageTypeReader;
            this.dosageTypeIdGenerator = dosageTypeIdGenerator;
        }

        public async Task<DosageTypeModel> HandleAsync(DosageTypeCommand<DosageTypeCreateRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Checked first so the name check below never reads a null request.
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

            await ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

            var identifier = command.Identifier;
            // Any id the caller put in the identifier is overwritten; the aggregate constructor on
            // the next line reads the id from this same object.
            identifier.Id = await dosageTypeIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);
            var dosageTypeAggregate = new DosageTypeAggregate(command.Identifier, command.Request);

            return await dosageTypeRepository.InsertAsync(dosageTypeAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Throws for an empty name, then asks the reader for at most one dosage type with that
        /// name; any hit means the name is taken.
        /// </summary>
        private async Task ValidateNameIsNotIsUseAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(name, "Name");
            var pagedResult = await dosageTypeReader.HandleAsync(new DosageTypeGetAllQuery
            {
                Name = name,
                PageParameters = new PageParametersModel { MaxItemCount = 1 }
            }, cancellationToken).ConfigureAwait(false);

            // A null Items counts as no match.
            if (pagedResult.Items != null && pagedResult.Items.Any())
            {
                throw new InvalidOperationException($"Name '{name}' is already in use");
            }
        }

        public async Task<DosageTypeModel> HandleAsync(DosageTypeCommand<DosageTypeChangeRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var dosageTypeAggregateWithMetadata = await dosageTypeRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            // Case is ignored, so renaming Aspirin to aspirin skips the uniqueness check, while
            // any other new name must be free.
            if (dosageTypeAggregateWithMetadata.Aggregate.Name.ToLowerInvariant() != command.Request.Name.ToLowerInvariant())
            {
                await ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            // Apply overwrites Archived with the request's value, so a change request also sets
            // the archive state.
            dosageTypeAggregateWithMetadata.Aggregate.Apply(command.Request);

            // The loaded wrapper, not just the aggregate, goes to UpdateAsync, carrying whatever
            // metadata was loaded with it.
            return await dosageTypeRepository.UpdateAsync(dosageTypeAggregateWithMetadata, command.Request,
                command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }
    }
}
