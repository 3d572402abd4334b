/*
 * Handles create, change and reorder commands for description section options, reading the current
 * set through the query handler and writing aggregates through the repository. Create checks the
 * name, takes a new id from the reader, computes the next order and inserts. Change loads by
 * identifier, rechecks the name if it changed, applies the request and updates. Reorder rewrites
 * the order value of each option whose position changes. Name uniqueness and order numbers are
 * both derived from a fresh full listing on each call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Aggregate;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands
{
    public class VirtualItemDescriptionSectionOptionCommandHandler : IVirtualItemDescriptionSectionOptionCommandHandler
    {
        private readonly IVirtualItemDescriptionSectionOptionRepository virtualItemDescriptionSectionOptionRepository;
        private readonly IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQueryHandler;
        private readonly IVirtualItemDescriptionSectionOptionReader descriptionSectionOptionReader;

        public VirtualItemDescriptionSectionOptionCommandHandler(
            IVirtualItemDescriptionSectionOptionRepository virtualItemDescriptionSectionOptionRepository, 
            IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQueryHandler,
            IVirtualItemDescriptionSectionOptionReader descriptionSectionOptionReader)
        {
            this.virtualItemDescriptionSectionOptionRepository = virtualItemDescriptionSectionOptionRepository;
            this.virtualItemDescriptionSectionOptionQueryHandler = virtualItemDescriptionSectionOptionQueryHandler;
            this.descriptionSectionOptionReader = descriptionSectionOptionReader;
        }

        /// <summary>
        /// Name is checked for presence and uniqueness before any id is requested from the reader.
        /// </summary>
        public async Task<Models.VirtualItemDescriptionSectionOptionModel> HandleAsync(VirtualItemDescriptionSectionOptionCommand<VirtualItemDescriptionSectionOptionCreateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Request.Name, "Name");
            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

            var identifier = command.Identifier;
            // identifier and command.Identifier are the same object, so the Id assigned here is
            // what the aggregate constructor below reads.
            identifier.Id = await descriptionSectionOptionReader.HandleAsync(new VirtualItemDescriptionSectionOptionGetNextIdQuery(), cancellationToken).ConfigureAwait(false); 
            var r = new VirtualItemDescriptionSectionOptionCreateForAggregateRequest
            {
                Name = command.Request.Name,
                Order = await GetNextOrderAsync(cancellationToken).ConfigureAwait(false),
            };

            var aggregate = new VirtualItemDescriptionSectionOptionAggregate(command.Identifier, r);
            return await virtualItemDescriptionSectionOptionRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns one more than the highest existing order, or 1 when no options exist. For orders
        /// 1, 2 and 5 the result is 6, so gaps are not filled.
        /// </summary>
        private async Task<int> GetNextOrderAsync(CancellationToken cancellationToken)
        {
            var allDescriptionSectionOption = await virtualItemDescriptionSectionOptionQueryHandler
                .HandleAsync(new VirtualItemDescriptionSectionOptionGetAllQuery(), cancellationToken)
                .ConfigureAwait(false);

            if (allDescriptionSectionOption == null || !allDescriptionSectionOption.Any())
            {
                return 1;
            }
            else
            {
                return allDescriptionSectionOption.Max(o => o.Order) + 1;
            }
        }

        /// <summary>
        /// Throws ObjectAlreadyExistsException when an existing option has the same name ignoring
        /// case, for example "Intro" against a stored "intro".
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(name, "name");

            var descriptionSectionOptions = await virtualItemDescriptionSectionOptionQueryHandler.HandleAsync(new VirtualItemDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);
            var types = new HashSet<string>();
            if (descriptionSectionOptions != null)
            {
                // Names are lowercased with the invariant culture on both sides, so case is
                // ignored the same way whatever the server culture.
                types.UnionWith(descriptionSectionOptions.Select(p => p.Name.ToLowerInvariant()));
            }

            if (types.Contains(name.ToLowerInvariant()))
            {
                throw new ObjectAlreadyExistsException($"Name {name} is already in use");
            }
        }

        /// <summary>
        /// Renames one option and archives or unarchives it. The identifier must carry a non-empty
        /// ETag, which travels with it into LoadAsync.
        /// </summary>
        public async Task<Models.VirtualItemDescriptionSectionOptionModel> HandleAsync(VirtualItemDescriptionSectionOptionCommand<VirtualItemDescriptionSectionOptionChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var o = await virtualItemDescriptionSectionOptionRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // A change that only alters casing, such as "Intro" to "INTRO", skips the uniqueness
            // check, which would otherwise match the option's own current name.
            if (!String.Equals(command.Request.Name, o.Aggregate.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            o.Aggregate.Apply(command.Request);
            return await virtualItemDescriptionSectionOptionRepository.UpdateAsync(o, command.CreatedByUserId, default, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reorders options: the listed ids come first in the given order, then each unlisted
        /// option in its existing order. Order values 1, 2, 3 and onward are assigned along that
        /// sequence.
        /// </summary>
        public async Task HandleAsync(VirtualItemDescriptionSectionOptionCommand<VirtualItemDescriptionSectionOptionChangeOrderRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // The command targets the whole set, so an identifier with an Id is rejected rather
            // than ignored.
            if (command.Identifier?.Id != null)
            {
                throw new InvalidOperationException("Cannot use Identifier with this command");
            }

            // An empty or missing id list is a no-op and writes nothing.
            if (command.Request.Ids == null || !command.Request.Ids.Any())
            {
                return;
            }

            var allDescriptionSectionOption = await virtualItemDescriptionSectionOptionQueryHandler.HandleAsync(new VirtualItemDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);
            if (allDescriptionSectionOption == null || !allDescriptionSectionOption.Any())
            {
                // With nothing stored, the request is reported as not found, naming the first
                // listed id.
                throw new ObjectNotFoundException($"VirtualItemDescriptionSectionOption {command.Request.Ids.First()} not found");
            }

            var allDescriptionSectionOptionDict = allDescriptionSectionOption.ToDictionary(o => o.Id);
            var options = new List<Models.VirtualItemDescriptionSectionOptionModel>();
            var included = new HashSet<string>();
            foreach (string id in command.Request.Ids)
            {
                if (!allDescriptionSectionOptionDict.ContainsKey(id))
                {
                    throw new ObjectNotFoundException($"VirtualItemDescriptionSectionOption {id} not found");
                }

                Models.VirtualItemDescriptionSectionOptionModel option = allDescriptionSectionOptionDict[id];
                options.Add(option);
                included.Add(id);
            }

            // allDescriptionSectionOption comes back sorted by Order from the query handler, so
            // the unlisted options keep their relative order.
            foreach (Models.VirtualItemDescriptionSectionOptionModel option in allDescriptionSectionOption)
            {
                if (!included.Contains(option.Id))
                {
                    options.Add(option);
                    included.Add(option.Id);
                }
            }

            // Example: stored A=1, B=2, C=3 with Ids [C] give the sequence C, A, B. C becomes 1, A
            // becomes 2 and B becomes 3, and all three are saved. With Ids [A], each option
            // already matches its slot, so nothing is saved.
            int newOrder = 1;
            foreach (Models.VirtualItemDescriptionSectionOptionModel option in options)
            {
                // Options already at their target order are skipped, so only changed options are
                // loaded and updated.
                if (option.Order == newOrder)
                {
                    newOrder++;
                    continue;
                }

                // Each changed option is loaded fresh by id and saved on its own before the next
                // one is loaded.
                AggregateWithMetadata<VirtualItemDescriptionSectionOptionAggregate> o = await virtualItemDescriptionSectionOptionRepository.LoadAsync(new VirtualItemDescriptionSectionOptionIdentifier(option.Id), cancellationToken).ConfigureAwait(false);
                o.Aggregate.Apply(new VirtualItemDescriptionSectionOptionChangeOrderForAggregateRequest
                {
                    Order = newOrder,
                });

                await virtualItemDescriptionSectionOptionRepository.UpdateAsync(o, command.CreatedByUserId, default, cancellationToken).ConfigureAwait(false);
                newOrder++;
            }
        }
    }
}
