/*
 * Validates and persists additions and changes to software products. An add checks, in order, that
 * the name is unused, that every program id and feature id exists, and that every prerequisite is
 * an existing product. It then builds a new aggregate and inserts it, and any failed check throws
 * before the insert. A change needs an ETag, loads the stored aggregate, rechecks the name only if
 * it differs ignoring case, applies the request and updates. The name and prerequisite checks each
 * read the full product list by following continuation tokens through the query handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands
{
    public class SoftwareProductCommandHandler : ISoftwareProductCommandHandler
    {
        private readonly ISoftwareProductRepository softwareProductRepository;
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly ISoftwareProductFeatureIdReader softwareProductFeatureIdReader;

        public SoftwareProductCommandHandler(
            ISoftwareProductRepository softwareProductRepository,
            ISoftwareProductQueryHandler softwareProductQueryHandler,
            IProgramQueryHandler programQueryHandler,
            ISoftwareProductFeatureIdReader softwareProductFeatureIdReader
            )
        {
            this.softwareProductRepository = softwareProductRepository;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.softwareProductFeatureIdReader = softwareProductFeatureIdReader;
        }

        /// <summary>
        /// Returns whatever model the repository insert produces for the new aggregate, recorded
        /// against command.CreatedByUserId.
        /// </summary>
        public async Task<SoftwareProductModel> HandleAsync(SoftwareProductCommand<SoftwareProductAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The order only decides which error surfaces first: a taken name is reported before
            // an unknown program, feature or prerequisite id.
            await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await this.ValidateProgramIdsAsync(command.Request.ProgramIds, cancellationToken).ConfigureAwait(false);
            this.ValidateFeatureIds(command.Request.FeatureIds);
            await this.ValidatePrerequisiteIdsAsync(command.Request.PrerequisiteIds, cancellationToken).ConfigureAwait(false);

            var aggregate = new SoftwareProductAggregate(command.Identifier, command.Request);

            return await softwareProductRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Feature ids are matched against the reader's full list with the default ordinal,
        /// case-sensitive comparison, so with existing ids {"a","b"} the input ["a","B"] throws for
        /// "B". A null or empty input list returns without reading anything.
        /// </summary>
        private void ValidateFeatureIds(IEnumerable<string> featureIds)
        {
            if (featureIds == null || !featureIds.Any())
            {
                return;
            }

            var existingIds = this.softwareProductFeatureIdReader.GetAll();

            var existingSet = new HashSet<string>();

            // A null or empty reader result leaves the set empty, so any requested feature id then
            // throws.
            if (existingIds != null && existingIds.Any())
            {
                existingSet.UnionWith(existingIds);
            }

            foreach (var featureId in featureIds)
            {
                if (!existingSet.Contains(featureId))
                {
                    throw new ObjectNotFoundException($"Software Product Feature Id {featureId} not found.");
                }
            }
        }

        public async Task<SoftwareProductModel> HandleAsync(SoftwareProductCommand<SoftwareProductChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The ETag is validated before the stored aggregate is loaded, so a change without one
            // fails before any read.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var softwareProductAggregateWithMetadata = await this.softwareProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The uniqueness check is skipped when the name is unchanged or only its casing
            // changes. The product's own name is in the full list, so checking "Pro" renamed to
            // "PRO" would find the product itself and throw.
            if (!string.Equals(command.Request.Name, softwareProductAggregateWithMetadata.Aggregate.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            // The request is applied to the loaded aggregate, and UpdateAsync then receives that
            // aggregate together with the metadata returned by LoadAsync.
            softwareProductAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.softwareProductRepository.UpdateAsync(softwareProductAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Throws ObjectAlreadyExistsException when any existing product name equals the given name
        /// after both are lower-cased with invariant culture, so "Basic" collides with "BASIC". The
        /// required-string check runs first, so a null name never reaches ToLowerInvariant.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(name, nameof(name));

            var softwareProducts = await this.GetAllAsync(cancellationToken).ConfigureAwait(false);

            var existingNames = new HashSet<string>();

            if (softwareProducts != null)
            {
                existingNames.UnionWith(softwareProducts.Select(p => p.Name.ToLowerInvariant()));
            }

            if (existingNames.Contains(name.ToLowerInvariant()))
            {
                throw new ObjectAlreadyExistsException($"Name {name} is already in use");
            }
        }

        /// <summary>
        /// Fails on the first program id that is not the Id of some program in the full paged list;
        /// matching is exact and case-sensitive. A null or empty list returns before any program is
        /// read.
        /// </summary>
        private async Task ValidateProgramIdsAsync(IEnumerable<string> programIds, CancellationToken cancellationToken = default)
        {
            if (programIds == null || !programIds.Any())
            {
                return;
            }

            var programs = await this.GetAllProgramAsync(cancellationToken).ConfigureAwait(false);

            var existingIds = new HashSet<string>();

            if (programs != null)
            {
                existingIds.UnionWith(programs.Select(p => p.Id));
            }

            foreach (var programId in programIds)
            {
                if (!existingIds.Contains(programId))
                {
                    throw new ObjectNotFoundException($"Program {programId} not found");
                }
            }
        }

        /// <summary>
        /// Each prerequisite must be the Id of an existing software product, read through the same
        /// full paged list as the name check, with exact, case-sensitive matching. Null or empty
        /// input skips the read.
        /// </summary>
        private async Task ValidatePrerequisiteIdsAsync(IEnumerable<string> prerequisiteIds, CancellationToken cancellationToken = default)
        {
            if (prerequisiteIds == null || !prerequisiteIds.Any())
            {
                return;
            }

            var softwareProducts = await this.GetAllAsync(cancellationToken).ConfigureAwait(false);

            var existingIds = new HashSet<string>();

            if (softwareProducts != null)
            {
                existingIds.UnionWith(softwareProducts.Select(p => p.Id));
            }

            foreach (var prerequisiteId in prerequisiteIds)
            {
                if (!existingIds.Contains(prerequisiteId))
                {
                    throw new ObjectNotFoundException($"Software Product {prerequisiteId} not found");
                }
            }
        }

        /// <summary>
        /// Collects every product by calling the get-all query repeatedly. It starts with a null
        /// continuation token and passes each returned token to the next call until one comes back
        /// null. For example, responses with tokens "t1", "t2", then null mean three calls, and the
        /// items of all three pages are concatenated in order.
        /// </summary>
        private async Task<IEnumerable<SoftwareProductModel>> GetAllAsync(CancellationToken cancellationToken = default)
        {
            var result = new List<SoftwareProductModel>();

            string token = null;

            do
            {
                var pagedResult = await this.softwareProductQueryHandler.HandleAsync(new SoftwareProductGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = token } }, cancellationToken).ConfigureAwait(false);

                // Pages with null or no items add nothing but still advance the token.
                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    result.AddRange(pagedResult.Items);
                }

                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }

                token = pagedResult.ContinuationToken;
            }
            while (true);

            return result;
        }

        /// <summary>
        /// Runs the same paging loop as GetAllAsync, applied to programs through the program query
        /// handler.
        /// </summary>
        private async Task<IEnumerable<Program.Models.ProgramModel>> GetAllProgramAsync(CancellationToken cancellationToken = default)
        {
            var result = new List<Program.Models.ProgramModel>();

            string token = null;

            do
            {
                var pagedResult = await this.programQueryHandler.HandleAsync(new ProgramGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = token } }, cancellationToken).ConfigureAwait(false);

                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    result.AddRange(pagedResult.Items);
                }

                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }

                token = pagedResult.ContinuationToken;
            }
            while (true);

            return result;
        }
    }
}
