/*
 * Carries out add, change and metafield-sync commands for the distributor records. Add and change
 * both check that the requested name is not already used as another record's name or alias before
 * the aggregate is built or changed, and then store it through the repository; add also requires
 * the id to match an existing Lucid distributor. The metafield command reads the unarchived
 * records and sends their sorted names as the dropdown options of a subscription metafield through
 * the metafield web client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Chargify.Domain.Metafield;
using Bratalor.Chargify.Domain.Metafield.Commands;
using Bratalor.Chargify.Domain.Metafield.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands
{
    public class ChargifyLucidDistributorCommandHandler : IChargifyLucidDistributorCommandHandler
    {
        private readonly IChargifyLucidDistributorRepository chargifyLucidDistributorRepository;
        private readonly IChargifyLucidDistributorQueryHandler chargifyLucidDistributorQueryHandler;
        private readonly IMetafieldWebClient metafieldWebClient;

        public ChargifyLucidDistributorCommandHandler(
            IChargifyLucidDistributorRepository chargifyLucidDistributorRepository,
            IChargifyLucidDistributorQueryHandler chargifyLucidDistributorQueryHandler,
            IMetafieldWebClient metafieldWebClient)
        {
            this.chargifyLucidDistributorRepository = chargifyLucidDistributorRepository;
            this.chargifyLucidDistributorQueryHandler = chargifyLucidDistributorQueryHandler;
            this.metafieldWebClient = metafieldWebClient;
        }

        public async Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            // The new record's id must match an existing Lucid distributor's id; otherwise the
            // lookup throws ObjectNotFoundException.
            await ValidateProductIdAsync(command.Identifier.Id).ConfigureAwait(false);

            // A null id means every existing record takes part in the name check.
            await ValidateNameIsNotInUseAsync(command.Request.Name, null, cancellationToken).ConfigureAwait(false);

            // Building the aggregate runs its own name validation, so an over-long name throws
            // here, after both lookups have run.
            var aggregate = new ChargifyLucidDistributorAggregate(command.Identifier, command.Request);

            return await this.chargifyLucidDistributorRepository.InsertAsync(aggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the Lucid distributor list through the query handler and throws
        /// ObjectNotFoundException when id is not among their ids; a null or empty list makes every
        /// id fail.
        /// </summary>
        private async Task ValidateProductIdAsync(string id)
        {
            RequiredStringValidator.Validate(id, nameof(id));

            var products = await this.chargifyLucidDistributorQueryHandler.HandleAsync(new ChargifyLucidDistributorGetAllLucidDistributors()).ConfigureAwait(false);

            var productIds = new HashSet<string>();

            if (products != null && products.Any())
            {
                productIds.UnionWith(products.Select(p => p.Id));
            }

            if (!productIds.Contains(id))
            {
                throw new ObjectNotFoundException($"Lucid distributor {id} does not exist.");
            }
        }

        /// <summary>
        /// Throws ObjectAlreadyExistsException when the name, after Full normalization, equals the
        /// normalized name or any normalized alias of another record; the record whose Id equals id
        /// is left out, so a record can keep its own name or alias on change.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var chargifyLucidDistributors = (await this.chargifyLucidDistributorQueryHandler.HandleAsync(new ChargifyLucidDistributorGetAllQuery { Paged = false }, cancellationToken).ConfigureAwait(false)).Items;

            if (chargifyLucidDistributors == null || !chargifyLucidDistributors.Any())
            {
                return;
            }

            if (!string.IsNullOrEmpty(id))
            {
                // Excluding the record being changed lets a change keep its current name; if that
                // was the only record, nothing remains to clash with.
                chargifyLucidDistributors = chargifyLucidDistributors.Where(p => p.Id != id);

                if (!chargifyLucidDistributors.Any())
                {
                    return;
                }
            }

            // Names and aliases share one set, so a new name that matches another record's alias
            // fails just as one that matches its name.
            var chargifyLucidDistributorNames = new HashSet<string>();

            foreach (var product in chargifyLucidDistributors)
            {
                if (!string.IsNullOrEmpty(product.Name))
                {
                    chargifyLucidDistributorNames.Add(StringNormalizer.Normalize(product.Name, StringNormalizerLevelEnum.Full));
                }

                if (product.Aliases != null)
                {
                    chargifyLucidDistributorNames.UnionWith(product.Aliases.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)));
                }
            }

            if (!chargifyLucidDistributorNames.Any())
            {
                return;
            }

            if (chargifyLucidDistributorNames.Contains(StringNormalizer.Normalize(name, StringNormalizerLevelEnum.Full)))
            {
                // The exception carries Error = NameAlreadyExists and the offending name in its
                // Data, for callers that read those keys.
                throw new ObjectAlreadyExistsException($@"Name '{name}' already exist")
                    .AddToData("Error", "NameAlreadyExists")
                    .AddToData("NameAlreadyInUse", name);
            }
        }

        /// <summary>
        /// Requires an ETag on the identifier, which LoadAsync receives along with the id; the
        /// loaded aggregate and its metadata go back through UpdateAsync after Apply.
        /// </summary>
        public async Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            var aggregateWithMetadata = await this.chargifyLucidDistributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            await ValidateNameIsNotInUseAsync(command.Request.Name, command.Identifier.Id, cancellationToken).ConfigureAwait(false);

            // Apply validates the name and aliases again inside the aggregate, so it can still
            // throw after the cross-record check has passed.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await this.chargifyLucidDistributorRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends a change request for the subscription metafield named in fieldName, keeping the
        /// same name and setting it as a dropdown shown in CSV, invoices, statements and the
        /// portal.
        /// </summary>
        public async Task<MetafieldModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default)
        {
            // Only unarchived records are fetched, so archiving a distributor drops its name from
            // the dropdown on the next sync.
            var chargifyLucidDistributors = (await this.chargifyLucidDistributorQueryHandler.HandleAsync(new ChargifyLucidDistributorGetAllQuery { Paged = false, Archived = false }, cancellationToken).ConfigureAwait(false)).Items;
            // Names are sorted ascending with the default comparer and aliases are left out; if
            // Items were null, the option list would be null.
            var names = chargifyLucidDistributors?.Select(p => p.Name).OrderBy(n => n).ToList();

            const string fieldName = "Link Product Library";

            var commandMetafield = new MetafieldCommand<MetafieldChangeRequest>(
                new MetafieldIdentifier { ResourceType = "subscriptions" },
                new MetafieldChangeRequest
                {
                    CurrentName = fieldName,
                    Name = fieldName,
                    Scope = new Bratalor.Chargify.Domain.Metafield.Models.MetafieldScopeModel
                    {
                        Csv = true,
                        Invoices = true,
                        Statements = true,
                        Portal = true,
                    },
                    InputType = "dropdown",
                    Enum = names
                });

            return await this.metafieldWebClient.HandleAsync(
                commandMetafield,
                cancellationToken).ConfigureAwait(false);
        }
    }
}
