/*
 * Handles the three write commands for mapped distributor records: add, change, and publishing the
 * current names to an external metafield. Add and change first validate their input, reading
 * current records through the query handler. They then build or load the aggregate and persist it
 * through the repository. The shared name check fully normalizes every existing name and alias, so
 * a new name clashes with any of them once normalized. The metafield command reads only
 * non-archived records and sends their names, sorted, as the options of a dropdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Chargify.Domain.Metafield;
using Bratalor.Chargify.Domain.Metafield.Commands;
using Bratalor.Chargify.Domain.Metafield.Commands.Requests;
using Bratalor.Chargify.Domain.Metafield.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands
{
    public class ChargifyInsightsDistributorCommandHandler : IChargifyInsightsDistributorCommandHandler
    {
        private readonly IChargifyInsightsDistributorRepository chargifyInsightsDistributorRepository;
        private readonly IChargifyInsightsDistributorQueryHandler chargifyInsightsDistributorQueryHandler;
        private readonly IMetafieldWebClient metafieldWebClient;

        /// <summary>
        /// All three collaborators are kept for the handler's lifetime. Add and change use the
        /// repository and the query handler; the metafield command uses the query handler and the
        /// web client.
        /// </summary>
        public ChargifyInsightsDistributorCommandHandler(IChargifyInsightsDistributorRepository chargifyInsightsDistributorRepository, 
            IChargifyInsightsDistributorQueryHandler chargifyInsightsDistributorQueryHandler, IMetafieldWebClient metafieldWebClient)
        {
            this.chargifyInsightsDistributorRepository = chargifyInsightsDistributorRepository;
            this.chargifyInsightsDistributorQueryHandler = chargifyInsightsDistributorQueryHandler;
            this.metafieldWebClient = metafieldWebClient;
        }
        
        public async Task<ChargifyInsightsDistributorModel> HandleAsync(
            ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The identifier id is checked before the name, so an unknown id is reported even when
            // the name is also taken.
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            
            // A new record's id must be the id of an existing external distributor, so each mapped
            // record reuses that distributor's id rather than getting one of its own.
            await ValidateProductIdAsync(command.Identifier.Id).ConfigureAwait(false);
            // Null is passed as the id because a new record has no entry of its own to exclude;
            // every existing name and alias counts.
            await ValidateNameIsNotInUseAsync(command.Request.Name, null, cancellationToken).ConfigureAwait(false);
            
            var aggregate = new ChargifyInsightsDistributorAggregate(command.Identifier, command.Request);

            return await chargifyInsightsDistributorRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Throws ObjectNotFoundException unless the id appears in the list returned by the
        /// external distributors query. If that list is null or empty, the set stays empty and
        /// every id fails.
        /// </summary>
        private async Task ValidateProductIdAsync(string id)
        {
            RequiredStringValidator.Validate(id, nameof(id));

            var getAllDistributors = new ChargifyInsightsDistributorGetAllInsightsDistributors();

            var distributors = await chargifyInsightsDistributorQueryHandler.HandleAsync(getAllDistributors)
                .ConfigureAwait(false);

            var ids = new HashSet<string>();
            if (distributors != null && distributors.Any())
            {
                ids.UnionWith(distributors.Select(p => p.Id));
            }

            if (!ids.Contains(id))
            {
                throw new ObjectNotFoundException($"Insights distributor {id} does not exist.");
            }
        }

        /// <summary>
        /// Returns without error when the name is empty. Otherwise it reads all records unpaged,
        /// with no Archived value set, and collects their normalized names and aliases. For a
        /// change, the record's own id is skipped. For example, record A with name X and alias Y
        /// may be renamed to Y, but adding a new record named Y throws.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var getAllQuery = new ChargifyInsightsDistributorGetAllQuery
            {
                Paged = false,
            };

            var getAllResult = await chargifyInsightsDistributorQueryHandler.HandleAsync(getAllQuery, cancellationToken)
                .ConfigureAwait(false);
            var existingItems = getAllResult.Items;
            if (existingItems == null || !existingItems.Any())
            {
                return;
            }

            if (!string.IsNullOrEmpty(id))
            {
                // The filter is lazy and is evaluated again by Any and by the loop below; both see
                // the same records.
                existingItems = existingItems.Where(p => p.Id != id);
                if (!existingItems.Any())
                {
                    return;
                }
            }

            var existingNames = new HashSet<string>();

            foreach (var existingItem in existingItems)
            {
                if (!string.IsNullOrEmpty(existingItem.Name))
                {
                    existingNames.Add(StringNormalizer.Normalize(existingItem.Name, StringNormalizerLevelEnum.Full));
                }

                if (existingItem.Aliases != null)
                {
                    existingNames.UnionWith(existingItem.Aliases.Select<string, string>(alias => StringNormalizer.Normalize(alias, StringNormalizerLevelEnum.Full)));
                }
            }

            if (!existingNames.Any())
            {
                return;
            }

            // The caller's name is normalized at the same level as the stored names, so the
            // comparison is made on normalized forms.
            var normalizedName = StringNormalizer.Normalize(name, StringNormalizerLevelEnum.Full);
            if (existingNames.Contains(normalizedName))
            {
                // The exception gets an Error entry of NameAlreadyExists and the caller's
                // unnormalized name under NameAlreadyInUse, so callers can tell this clash from
                // other conflicts.
                throw ExceptionDataHelper.AddToData(
                    ExceptionDataHelper.AddToData(new ObjectAlreadyExistsException($"Name '{name}' already exist"), "Error", "NameAlreadyExists"),
                    "NameAlreadyInUse", name);
            }
        }

        /// <summary>
        /// A change needs both an ETag and a name. The record is loaded before the name check, so a
        /// missing record fails before any list is read. The name check excludes this record's own
        /// id. The request is then applied to the loaded aggregate, which is saved with its
        /// metadata.
        /// </summary>
        public async Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            var aggregateWithMetadata = await chargifyInsightsDistributorRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            await ValidateNameIsNotInUseAsync(command.Request.Name, command.Identifier.Id, cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await chargifyInsightsDistributorRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The request carries no fields and is not read. The handler reads all non-archived
        /// records and sends their names, ordered with the default string comparer, as the dropdown
        /// values of the subscriptions metafield. CurrentName and Name are equal, so the field
        /// keeps its name and only its options and scope change.
        /// </summary>
        public async Task<MetafieldModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default)
        {
            var getAllQuery = new ChargifyInsightsDistributorGetAllQuery
            {
                Paged = false,
                Archived = false
            };

            var getAllResult = await chargifyInsightsDistributorQueryHandler.HandleAsync(getAllQuery, cancellationToken)
                .ConfigureAwait(false);

            // If Items were null, Enum would be null. The query handler's unpaged path replaces a
            // null list with an empty one.
            var insightsDistributors = getAllResult.Items?.Select(p => p.Name).OrderBy(n => n).ToList();
            
            var metafieldCommand = new MetafieldCommand<MetafieldChangeRequest>(
                new MetafieldIdentifier
                {
                    ResourceType = "subscriptions"
                }, new MetafieldChangeRequest
                {
                    CurrentName = "Insights Library",
                    Name = "Insights Library",
                    Scope = new MetafieldScopeModel
                    {
                        Csv = true,
                        Invoices = true,
                        Statements = true,
                        Portal = true
                    },
                    InputType = "dropdown",
                    Enum = insightsDistributors
                });
            
            return await metafieldWebClient.HandleAsync(metafieldCommand, cancellationToken).ConfigureAwait(false);
        }
    }
}
