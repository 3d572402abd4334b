/*
 * Creates, renames or archives, and reorders description-section options. Create checks the name
 * case-insensitively against all existing names, takes the next id from the reader and places the
 * option after the highest existing order. Change loads the aggregate, repeats the name check only
 * when the name differs by more than case, then applies the request and updates it. Reorder reads
 * all options and puts the requested ids first and the rest after. It then renumbers from 1 and
 * writes only the options whose order changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Aggregate;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands
{
    public class DistributorProductDescriptionSectionOptionCommandHandler : IDistributorProductDescriptionSectionOptionCommandHandler
    {
      
        private readonly IDistributorProductDescriptionSectionOptionRepository distributorProductDescriptionSectionOptionRepository;
        /// <summary>
        /// Supplies the full option list used for the name checks, the next order and reordering.
        /// </summary>
        private readonly IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler;
        /// <summary>
        /// Supplies the next id for a new option.
        /// </summary>
        private readonly IDistributorProductDescriptionSectionOptionReader descriptionSectionOptionReader;
        
        public DistributorProductDescriptionSectionOptionCommandHandler(IDistributorProductDescriptionSectionOptionRepository distributorProductDescriptionSectionOptionRepository, IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler, IDistributorProductDescriptionSectionOptionReader descriptionSectionOptionReader)
        {
            this.distributorProductDescriptionSectionOptionRepository = distributorProductDescriptionSectionOptionRepository;
            this.distributorProductDescriptionSectionOptionQueryHandler = distributorProductDescriptionSectionOptionQueryHandler;
            this.descriptionSectionOptionReader = descriptionSectionOptionReader;
        }

        public async Task<DistributorProductDescriptionSectionOptionModel> HandleAsync(DistributorProductDescriptionSectionOptionCommand<DistributorProductDescriptionSectionOptionCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
          
            // The name must be non-empty before any query runs.
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            
            // The uniqueness check comes before the next id is requested, so a duplicate name
            // throws without asking the reader for an id.
            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            // Any Id the caller put on the identifier is overwritten here.
            command.Identifier.Id =  await descriptionSectionOptionReader.HandleAsync(new DistributorProductDescriptionSectionOptionGetNextIdQuery(), cancellationToken).ConfigureAwait(false);
            var aggregateRequest = new DistributorProductDescriptionSectionOptionCreateForAggregateRequest
            {
                Name = command.Request.Name,
                Order = await GetNextOrderAsync(cancellationToken).ConfigureAwait(false)
            };
            // The aggregate constructor validates Id and Name again and starts the option
            // unarchived.
            var distributor =  new DistributorProductDescriptionSectionOptionAggregate(command.Identifier, aggregateRequest);

            return await distributorProductDescriptionSectionOptionRepository.InsertAsync(distributor, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Compares lower-invariant names, so an existing Foo blocks a new FOO. A null list means
        /// no names are taken.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(name, nameof(name));

            var descriptionSectionOptions = await distributorProductDescriptionSectionOptionQueryHandler.HandleAsync(
                new DistributorProductDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);
            
            var descriptionSectionOptionLowerCaseNames = new HashSet<string>();
            if (descriptionSectionOptions != null)
            {
                descriptionSectionOptionLowerCaseNames.UnionWith(descriptionSectionOptions.Select(p => p.Name.ToLowerInvariant()));
            }

            if (descriptionSectionOptionLowerCaseNames.Contains(name.ToLowerInvariant()))
            {
                throw new ObjectAlreadyExistsException("Name " + name + " is already in use");
            }
        }

        private async Task<int> GetNextOrderAsync(CancellationToken cancellationToken)
        {
            var descriptionSectionOptions = await distributorProductDescriptionSectionOptionQueryHandler.HandleAsync(
                new DistributorProductDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);
            // With no options the first order is 1. Otherwise it is one past the highest, so
            // orders 1, 2 and 5 give 6 and the gaps stay.
            if (descriptionSectionOptions == null || !descriptionSectionOptions.Any())
            {
                return 1;
            }
            return descriptionSectionOptions.Max(o => o.Order) + 1;
        }

        public async Task<DistributorProductDescriptionSectionOptionModel> HandleAsync(DistributorProductDescriptionSectionOptionCommand<DistributorProductDescriptionSectionOptionChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // A change needs a non-empty ETag on the identifier, checked before loading.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var descriptionSectionOption = await distributorProductDescriptionSectionOptionRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // A case-only rename such as Foo to FOO skips the check, which would otherwise find
            // the option's own name and throw. Any other new name must not match another option.
            if (!string.Equals(command.Request.Name, descriptionSectionOption.Aggregate.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }
            // Apply sets Name and then Archived, so one request can both rename and archive or
            // unarchive.
            descriptionSectionOption.Aggregate.Apply(command.Request);

            return await distributorProductDescriptionSectionOptionRepository.UpdateAsync(descriptionSectionOption, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }

        public async Task HandleAsync(DistributorProductDescriptionSectionOptionCommand<DistributorProductDescriptionSectionOptionChangeOrderRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            // Reorder acts on the whole list, so an identifier with an Id is refused. A null
            // identifier, or one with a null Id, is accepted.
            if (command.Identifier?.Id != null)
            {
                throw new InvalidOperationException("Cannot use Identifier with this command");
            }

            // Null or empty Ids make this a no-op, before any query runs.
            if (command.Request.Ids == null || !command.Request.Ids.Any())
            {
                return; // nothing to do here
            }

            var descriptionSectionOptions = await distributorProductDescriptionSectionOptionQueryHandler.HandleAsync(
                new DistributorProductDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);
            // When ids are given but no options are stored, the first requested id is reported
            // missing.
            if (descriptionSectionOptions == null || !descriptionSectionOptions.Any())
            {
                throw new ObjectNotFoundException("DistributorProductDescriptionSectionOption " + command.Request.Ids.First() + " not found");
            }
            // Indexes the options by Id for the lookups below.
            var descriptionSectionOptionsDic = descriptionSectionOptions.ToDictionary(o => o.Id);

            // Constaining list of ordered entitites
            var descriptionSectionOrdered = new List<DistributorProductDescriptionSectionOptionModel>();

            // Constaining list of ordered entitites identifiers
            var idsOrdered = new HashSet<string>();



            // Constructing a list of ordered entitities
            foreach (var id in command.Request.Ids)
            {
                // An unknown id throws before any write, so a bad list changes nothing.
                if (!descriptionSectionOptionsDic.ContainsKey(id))
                {
                    throw new ObjectNotFoundException("DistributorProductDescriptionSectionOption " + id + " not found");
                }
                var descriptionSectionOption = descriptionSectionOptionsDic[id];
                descriptionSectionOrdered.Add(descriptionSectionOption);
                idsOrdered.Add(id);
            }

            // adding unordered entitites at the end of the list
            foreach (var descriptionSectionOption in descriptionSectionOptions)
            {
                // Options not named in the request follow the requested ones, in the order the
                // GetAll query returned them.
                if (!idsOrdered.Contains(descriptionSectionOption.Id))
                {
                    descriptionSectionOrdered.Add(descriptionSectionOption);
                    idsOrdered.Add(descriptionSectionOption.Id);
                }
            }

            // Example: A=1, B=2, C=3 with Ids [C, A] gives the list C, A, B. C is set to 1, A to 2
            // and B to 3, which takes three updates. With Ids [A] the list is A, B, C; every order
            // already matches, so nothing is written.
            int newOrder = 1;
            foreach (var descriptionSectionOption in descriptionSectionOrdered)
            {
                // Options already at their target position are skipped without loading.
                if (descriptionSectionOption.Order == newOrder)
                {
                    newOrder++;
                    continue;
                }
                // Each changed option is loaded fresh by Id alone and updated one at a time, so
                // earlier updates stay saved if a later one throws.
                var aggregate = await distributorProductDescriptionSectionOptionRepository.LoadAsync(new DistributorProductDescriptionSectionOptionIdentifier(descriptionSectionOption.Id), cancellationToken).ConfigureAwait(false);
                aggregate.Aggregate.Apply(new DistributorProductDescriptionSectionOptionChangeOrderForAggregateRequest
                {
                    Order = newOrder
                });
                await distributorProductDescriptionSectionOptionRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
                newOrder++;
            }
        }
    }
}
