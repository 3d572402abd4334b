/*
 * Handles write commands for virtual items: two-step creation, import, edits, image changes, and
 * the links between items and the collections they belong to. Creation has a generate step that
 * validates a create request and returns it stamped with a content hash (ZLUN). The create step
 * then rejects any request whose hash no longer matches its text. Most public handlers follow the
 * same order: reject a null request, check names, ids and section options through queries, build
 * or load a VirtualItemAggregate, apply the request, persist it through the repository, then let
 * the property calculator fill calculated properties on the returned model. A link is stored on
 * the child as an entry in its CollectionIds, while the parent carries an IsCollection flag that
 * private helpers set or recompute after links change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Vector.Commands;
using Bratalor.Insights.Cloud.Domain.Vector.Common;
using Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Aggregate;
using Bratalor.Insights.Cloud.Domain.VirtualItem.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands
{
    /// <summary>
    /// One HandleAsync overload per request type, chosen by the generic argument of
    /// VirtualItemCommand. The add and remove collection id overloads are private and are called
    /// only by the collection items handler, once per child it links or unlinks.
    /// </summary>
    public class VirtualItemCommandHandler : IVirtualItemCommandHandler
    {
        /// <summary>
        /// Receives vector item changes; this class only forwards to it, after loading the virtual
        /// item.
        /// </summary>
        private readonly IVectorCommandHandler vectorCommandHandler;

        /// <summary>
        /// Source of the valid description section option ids; the same instance is handed to the
        /// property calculator in the constructor.
        /// </summary>
        private readonly IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQueryHandler;

        /// <summary>
        /// Stores the explicit order of a collection's children. Only the custom order handler
        /// writes it, and that handler keeps the aggregate's CollectionItemsHaveCustomOrder flag in
        /// step with whether a non-empty order was given.
        /// </summary>
        private readonly IVirtualItemCollectionItemsCustomOrderRepository virtualItemCollectionItemsCustomOrderRepository;

        /// <summary>
        /// Supplies ids for new items. Create and import draw an id only after their own checks
        /// have passed.
        /// </summary>
        private readonly IVirtualItemIdGenerator virtualItemIdGenerator;

        private readonly IVirtualItemImageRepository virtualItemImageRepository;

        /// <summary>
        /// Not injected but built in the constructor; every handler that returns a model runs it
        /// last, on the model the repository returned.
        /// </summary>
        private readonly VirtualItemPropertyCalculator virtualItemPropertyCalculator;

        /// <summary>
        /// Used for existence checks, name and legacy id uniqueness, and finding the children of a
        /// collection. The uniqueness checks treat an ObjectNotFoundException from it as "free".
        /// </summary>
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;

        /// <summary>
        /// Loads aggregates together with metadata, inserts new ones and updates existing ones.
        /// Each update call is passed the request that was applied to the aggregate.
        /// </summary>
        private readonly IVirtualItemRepository virtualItemRepository;

        public VirtualItemCommandHandler(
            IVirtualItemRepository virtualItemRepository,
            IVirtualItemImageRepository virtualItemImageRepository,
            IVirtualItemIdGenerator virtualItemIdGenerator,
            IVirtualItemQueryHandler virtualItemQueryHandler,
            IVectorCommandHandler vectorCommandHandler,
            IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQueryHandler,
            IVirtualItemCollectionItemsCustomOrderRepository virtualItemCollectionItemsCustomOrderRepository)
        {
            this.virtualItemRepository = virtualItemRepository;
            this.virtualItemImageRepository = virtualItemImageRepository;
            this.virtualItemIdGenerator = virtualItemIdGenerator;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.vectorCommandHandler = vectorCommandHandler;
            this.virtualItemDescriptionSectionOptionQueryHandler = virtualItemDescriptionSectionOptionQueryHandler;
            this.virtualItemCollectionItemsCustomOrderRepository = virtualItemCollectionItemsCustomOrderRepository;
            // The calculator and ValidateDescriptionSectionIdsAsync share this one option query
            // handler.
            this.virtualItemPropertyCalculator = new VirtualItemPropertyCalculator(this.virtualItemDescriptionSectionOptionQueryHandler);
        }

        /// <summary>
        /// Generate step of two-step creation. It validates much as create does but persists
        /// nothing. It returns a copied VirtualItemCreateRequest with ZLUN filled in. The caller is
        /// expected to send that object to the create handler, whose ZLUN check passes only while
        /// the hashed text fields are unchanged.
        /// </summary>
        public async Task<VirtualItemCreateRequest> HandleAsync(
            VirtualItemCommand<VirtualItemGenerateZLUNRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            // Name uniqueness is checked before any collection or section lookup, so a taken name
            // is the first error reported.
            await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken)
                .ConfigureAwait(false);

            // A parent id is looked up only when one is given; it must name an existing virtual
            // item.
            if (command.Request.CollectionId != null)
            {
                await this.ValidateVirtualItemIdsAsync(new[] { command.Request.CollectionId }, cancellationToken).ConfigureAwait(false);
            }

            command.Identifier.Id = "1"; //Setting an id so aggregate will not throw null exception

            // Copies the generate request field by field into a create request; ZLUN stays unset
            // until the aggregate has accepted the copy.
            var aggregateRequest = new VirtualItemCreateRequest
            {
                CollectionId = command.Request.CollectionId,
                ClientRestrictions = command.Request.ClientRestrictions,
                LongDescription = command.Request.LongDescription,
                Name = command.Request.Name,
                ReferenceLink1 = command.Request.ReferenceLink1,
                ReferenceLink2 = command.Request.ReferenceLink2,
                ShortDescription = command.Request.ShortDescription,
                Description = command.Request.Description,
                DescriptionSections = command.Request.DescriptionSections,
                Tags = command.Request.Tags,
                TranslationRequired = command.Request.TranslationRequired,
                TranslationDescriptionRequired = command.Request.TranslationDescriptionRequired
            };

            // Every description section id must match an existing section option; a null section
            // list skips this check.
            await this.ValidateDescriptionSectionIdsAsync(command.Request.DescriptionSections?.Select(s => s.Id), cancellationToken).ConfigureAwait(false);

            // The instance is discarded and nothing here persists it, so only an exception from
            // the constructor can affect the result; the placeholder id above exists for this
            // call.
            new VirtualItemAggregate(command.Identifier, aggregateRequest);

            // Same hash function the create handler recomputes, applied to the same copied text
            // fields.
            aggregateRequest.ZLUN = this.GetZLUN(aggregateRequest);

            return aggregateRequest;
        }

        /// <summary>
        /// Create step: revalidates everything from the generate step, compares the ZLUN, then
        /// allocates an id, inserts the aggregate and marks the parent collection.
        /// </summary>
        public async Task<VirtualItemModel> HandleAsync(
            VirtualItemCommand<VirtualItemCreateRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

            // An empty CollectionId is turned into null, so "" means "no parent" for the existence
            // check, the aggregate, the insert and the parent flag below.
            if (command.Request.CollectionId == string.Empty)
            {
                command.Request.CollectionId = null;
            }

            if (command.Request.CollectionId != null)
            {
                await this.ValidateVirtualItemIdsAsync(new[] { command.Request.CollectionId }, cancellationToken).ConfigureAwait(false);
            }

            await this.ValidateDescriptionSectionIdsAsync(command.Request.DescriptionSections?.Select(s => s.Id), cancellationToken).ConfigureAwait(false);

            // The request must carry the hash of its own Name, LongDescription, ShortDescription,
            // Description and section texts. For example, a request generated with Name "Lamp" and
            // then renamed to "Lamp 2" fails here. Tags, links, restrictions and CollectionId are
            // not hashed, so changing those between the two steps still passes.
            if (command.Request.ZLUN != this.GetZLUN(command.Request))
            {
                throw new InvalidOperationException("Invalid ZLUN");
            }

            // The id is drawn only after every check, so a rejected request does not take an id
            // from the generator.
            command.Identifier.Id = await this.virtualItemIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            var aggregate = new VirtualItemAggregate(command.Identifier, command.Request);

            // The repository receives the built aggregate, the raw request and the user id
            // together.
            var model = await this.virtualItemRepository.InsertAsync(
                    aggregate,
                    command.Request,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);

            // The parent is flagged only after the child is stored; SetItemIsCollectionToTrueAsync
            // writes nothing if the parent is already a collection.
            if (command.Request.CollectionId != null)
            {
                await this.SetItemIsCollectionToTrueAsync(command.Request.CollectionId, cancellationToken).ConfigureAwait(false);
            }

            // Calculated properties are added to the returned model after the insert.
            await this.virtualItemPropertyCalculator.AddPropertiesAsync(model, cancellationToken: cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Import path: checks name and legacy id uniqueness, allocates an id, stores an optional
        /// image under that id, then inserts an aggregate built from an import-specific request.
        /// </summary>
        public async Task<VirtualItemModel> HandleAsync(
            VirtualItemCommand<VirtualItemImportRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

            // A null or empty LegacyId skips this check, so several imports may have no legacy id.
            await this.ValidateLegacyIdIsNotInUseAsync(command.Request.LegacyId, cancellationToken).ConfigureAwait(false);

            // The id must be assigned before the image insert below, because the image repository
            // is given this identifier.
            command.Identifier.Id = await this.virtualItemIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            Common.Models.MasterAndHtmlImageModel image = null;

            // An image is stored only when the request has one with a FilePath; a null Image is
            // skipped through the null-conditional access and leaves image null.
            if (command.Request.Image?.FilePath != null)
            {
                image = await this.virtualItemImageRepository.InsertAsync(
                        command.Identifier,
                        command.Request.Image,
                        cancellationToken)
                    .ConfigureAwait(false);
            }

            // The aggregate request carries the stored image model returned by the repository, not
            // the incoming image description.
            var request = new VirtualItemImportForAggregateRequest
            {
                ClientRestrictions = command.Request.ClientRestrictions,
                Image = image,
                LegacyId = command.Request.LegacyId,
                Linked = command.Request.Linked,
                Description = command.Request.Description,
                Name = command.Request.Name,
                Signature = command.Request.Signature,
                CollectionId = command.Request.CollectionId
            };

            var aggregate = new VirtualItemAggregate(command.Identifier, request);

            // The repository gets the original import request, while the aggregate was built from
            // the translated one.
            var model = await this.virtualItemRepository.InsertAsync(
                    aggregate,
                    command.Request,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);

            await this.virtualItemPropertyCalculator.AddPropertiesAsync(model, cancellationToken: cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// General edit of an existing item; the ETag is validated before the item is loaded.
        /// </summary>
        public async Task<VirtualItemModel> HandleAsync(
            VirtualItemCommand<VirtualItemChangeRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(
                    command.Identifier,
                    cancellationToken)
                .ConfigureAwait(false);

            // Names are compared ignoring case with invariant culture, so renaming "lamp" to
            // "Lamp" skips the uniqueness query, while any other new name must be free.
            if (!string.Equals(aggregateWithMetadata.Aggregate.Name, command.Request.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await this.ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            await this.ValidateDescriptionSectionIdsAsync(command.Request.DescriptionSections?.Select(s => s.Id), cancellationToken).ConfigureAwait(false);

            // The change is applied to the loaded aggregate before the update, and the same
            // request is passed to the repository with it.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.virtualItemRepository.UpdateAsync(
                    aggregateWithMetadata,
                    command.Request,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);

            await this.virtualItemPropertyCalculator.AddPropertiesAsync(model, cancellationToken: cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Replaces the list of parents this item belongs to. It then flags each newly added parent
        /// as a collection, and recomputes the flag of each parent that was dropped, since a
        /// dropped parent may still have other children.
        /// </summary>
        public async Task<VirtualItemModel> HandleAsync(
            VirtualItemCommand<VirtualItemChangeCollectionIdsRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            if (command.Request.CollectionIds != null &&
                command.Request.CollectionIds.Any())
            {
                // Null or empty entries are rejected before duplicates are checked.
                if (command.Request.CollectionIds.Any(string.IsNullOrEmpty))
                {
                    throw new InvalidOperationException("CollectionIds entries cannot be empty");
                }

                // Distinct against raw count: ["a","a"] gives 1 against 2 and is rejected.
                if (command.Request.CollectionIds.Distinct().Count() != command.Request.CollectionIds.Count())
                {
                    throw new InvalidOperationException("CollectionIds must be unique");
                }

                // An item may not list itself as its own parent.
                if (command.Request.CollectionIds.Any(c => c == command.Identifier.Id))
                {
                    throw new InvalidOperationException("CollectionIds cannot contain the id of the virtual item.  Cannot be self referencing.");
                }

                // Every listed parent must exist; these checks run only for a non-empty list, so
                // null or empty clears all parents.
                await this.ValidateVirtualItemIdsAsync(command.Request.CollectionIds, cancellationToken).ConfigureAwait(false);
            }

            // The current aggregate is loaded after validation, so its stored CollectionIds can be
            // diffed with the requested ones.
            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(
                    command.Identifier,
                    cancellationToken)
                .ConfigureAwait(false);

            // Four separate sets are built because ExceptWith changes a set in place. For example,
            // stored {a,b} and requested {b,c} give addedIds {c} and removedIds {a}. A null
            // request list leaves addedIds empty and puts every stored parent into removedIds.
            var addedIds = command.Request.CollectionIds == null ?
                               new HashSet<string>() :
                               new HashSet<string>(command.Request.CollectionIds);
            var appliedIds = aggregateWithMetadata.Aggregate.CollectionIds == null ?
                                 new HashSet<string>() :
                                 new HashSet<string>(aggregateWithMetadata.Aggregate.CollectionIds);
            var removedIds = aggregateWithMetadata.Aggregate.CollectionIds == null ?
                                 new HashSet<string>() :
                                 new HashSet<string>(aggregateWithMetadata.Aggregate.CollectionIds);
            var set = command.Request.CollectionIds == null ?
                          new HashSet<string>() :
                          new HashSet<string>(command.Request.CollectionIds);
            addedIds.ExceptWith(appliedIds);
            removedIds.ExceptWith(set);

            // The diff is taken before Apply, since Apply replaces the aggregate's CollectionIds.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.virtualItemRepository.UpdateAsync(
                    aggregateWithMetadata,
                    command.Request,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);

            // Parents are updated only after this item is stored, one load and update per parent.
            if (addedIds.Any())
            {
                foreach (var id in addedIds)
                {
                    await this.SetItemIsCollectionToTrueAsync(id, cancellationToken).ConfigureAwait(false);
                }
            }

            // Recomputing runs after the update, so the children query inside IsCollectionAsync
            // sees this item without the removed link.
            if (removedIds.Any())
            {
                foreach (var id in removedIds)
                {
                    await this.UpdateItemIsCollectionAsync(id, cancellationToken).ConfigureAwait(false);
                }
            }

            await this.virtualItemPropertyCalculator.AddPropertiesAsync(model, cancellationToken: cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Makes the given ids the exact set of children of this collection. Because links live on
        /// the children, each added or removed child is edited through the private add and remove
        /// handlers, and this item's IsCollection flag is recomputed at the end.
        /// </summary>
        public async Task HandleAsync(
            VirtualItemCommand<VirtualItemChangeCollectionItemsRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The id is checked here because it is compared with each child id below and used as
            // the parent id in every child edit.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(
                    command.Identifier,
                    cancellationToken)
                .ConfigureAwait(false);

            // Same entry rules as for parent ids: no empty entries, no duplicates, no self
            // reference, and every id must exist. A null or empty list is valid and unlinks all
            // current children.
            if (command.Request.CollectionItemsIds != null &&
                command.Request.CollectionItemsIds.Any())
            {
                if (command.Request.CollectionItemsIds.Any(string.IsNullOrEmpty))
                {
                    throw new InvalidOperationException("CollectionItemsIds entries cannot be empty");
                }

                if (command.Request.CollectionItemsIds.Distinct().Count() != command.Request.CollectionItemsIds.Count())
                {
                    throw new InvalidOperationException("CollectionItemsIds must be unique");
                }

                if (command.Request.CollectionItemsIds.Any(c => c == command.Identifier.Id))
                {
                    throw new InvalidOperationException("CollectionItemsIds cannot contain the id of the virtual item.  Cannot be self referencing.");
                }

                await this.ValidateVirtualItemIdsAsync(command.Request.CollectionItemsIds, cancellationToken).ConfigureAwait(false);
            }

            // Current children are the items whose CollectionIds contain this item's id, fetched
            // unpaged in one query.
            var existingVirtualItems = (await this.virtualItemQueryHandler.HandleAsync(
                                            new VirtualItemGetAllQuery
                                            {
                                                CollectionIds = new[] { aggregateWithMetadata.Aggregate.Id },
                                                Paged = false
                                            },
                                            cancellationToken)
                                            .ConfigureAwait(false))
                                        .Items;

            var newVirtualItemIdHashSet = command.Request.CollectionItemsIds == null ?
                                              new HashSet<string>() :
                                              new HashSet<string>(command.Request.CollectionItemsIds);

            // Existing children keyed by id; a duplicate id in the query result would make
            // ToDictionary throw.
            var virtualItemDictionary = existingVirtualItems
                ?.ToDictionary(p => p.Id) ??
                new Dictionary<string, VirtualItemModel>();

            // For current children {x,y} and requested {y,z}, z is added and x removed, while y is
            // left as it is.
            var virtualItemIdsToAdd = newVirtualItemIdHashSet
                .Where(i => !virtualItemDictionary.ContainsKey(i))
                .ToList();

            var virtualItemIdsToRemove = virtualItemDictionary.Values
                .Where(p => !newVirtualItemIdHashSet.Contains(p.Id))
                .Select(p => p.Id)
                .ToList();

            if (virtualItemIdsToAdd.Any())
            {
                foreach (var id in virtualItemIdsToAdd)
                {
                    // Each new child gets this id appended to its own CollectionIds; the add
                    // handler writes nothing if the link is already there.
                    await this.HandleAsync(
                            new VirtualItemCommand<VirtualItemAddCollectionIdRequest>(
                                new VirtualItemIdentifier(id),
                                new VirtualItemAddCollectionIdRequest
                                {
                                    CollectionId = aggregateWithMetadata.Aggregate.Id
                                },
                                command.CreatedByUserId),
                            cancellationToken)
                        .ConfigureAwait(false);
                }
            }

            if (virtualItemIdsToRemove.Any())
            {
                foreach (var id in virtualItemIdsToRemove)
                {
                    // Each dropped child loses this id from its CollectionIds; the remove handler
                    // writes nothing if the link is absent.
                    await this.HandleAsync(
                            new VirtualItemCommand<VirtualItemRemoveCollectionIdRequest>(
                                new VirtualItemIdentifier(id),
                                new VirtualItemRemoveCollectionIdRequest
                                {
                                    CollectionId = aggregateWithMetadata.Aggregate.Id
                                },
                                command.CreatedByUserId),
                            cancellationToken)
                        .ConfigureAwait(false);
                }
            }

            // The flag is recomputed from the stored children instead of being set directly, so an
            // emptied collection goes back to false.
            await this.UpdateItemIsCollectionAsync(aggregateWithMetadata.Aggregate.Id, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Forwards vector item changes to the vector command handler under a vector item id
        /// derived from this virtual item's id.
        /// </summary>
        public async Task HandleAsync(
            VirtualItemCommand<VirtualItemChangeVectorItemsRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The loaded aggregate is not used; the load runs first so a failure to load the item
            // ends the command before any vector change.
            await this.virtualItemRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // A new VectorIdentifier with no id is passed; the item being changed is named by
            // ItemId in the request instead.
            await this.vectorCommandHandler.HandleAsync(
                    new VectorCommand<VectorChangeVectorItemsRequest>(
                        new VectorIdentifier(),
                        new VectorChangeVectorItemsRequest
                        {
                            ItemId = VectorItemIdGenerator.Generate(new VirtualItemIdentifier(command.Identifier.Id)),
                            ItemIds = command.Request.VectorItemIds
                        },
                        command.CreatedByUserId),
                    cancellationToken)
                .ConfigureAwait(false);
        }


        /// <summary>
        /// Stores or clears a custom order for a collection's children and keeps the aggregate's
        /// CollectionItemsHaveCustomOrder flag in step with it.
        /// </summary>
        public async Task HandleAsync(
            VirtualItemCommand<VirtualItemChangeCollectionItemsCustomOrderRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The ETag is cleared, so the load and update at the end run with no ETag supplied by
            // the caller.
            command.Identifier.ETag = null;

            await this.virtualItemQueryHandler.HandleAsync(
                new VirtualItemGetByIdQuery
                {
                    Id = command.Identifier.Id
                }).ConfigureAwait(false);

            bool collectionItemsHaveCustomOrder;

            // A null or empty list means no custom order; nothing is written to the order
            // repository in that case, and only the flag is changed.
            if (command.Request.CollectionItemIds == null || !command.Request.CollectionItemIds.Any())
            {
                collectionItemsHaveCustomOrder = false;
            }
            else
            {
                collectionItemsHaveCustomOrder = true;

                // A non-empty order must have no empty or duplicate entries and must name existing
                // items before it is upserted.
                if (command.Request.CollectionItemIds.Any(o => string.IsNullOrEmpty(o)))
                {
                    throw new ArgumentException("CollectionItemIds cannot contain empty entries.");
                }

                if (command.Request.CollectionItemIds.Distinct().Count() !=
                    command.Request.CollectionItemIds.Count())
                {
                    throw new ArgumentException("CollectionItemIds cannot contain duplicate entries.");
                }

                await this.ValidateVirtualItemIdsAsync(command.Request.CollectionItemIds).ConfigureAwait(false);

                // The order is written under this item's identifier in the list's own sequence.
                await this.virtualItemCollectionItemsCustomOrderRepository.UpsertAsync(
                    command.Identifier,
                    command.Request.CollectionItemIds).ConfigureAwait(false);
            }

            // The item is read again so its stored flag can be compared with the wanted one.
            var virtualItemModel = await this.virtualItemQueryHandler.HandleAsync(
                    new VirtualItemGetByIdQuery
                    {
                        Id = command.Identifier.Id
                    }).ConfigureAwait(false);

            // The aggregate is updated only when the flag has to change, so repeating the same
            // order writes just the order repository.
            if (virtualItemModel.CollectionItemsHaveCustomOrder == collectionItemsHaveCustomOrder)
            {
                return;
            }

            var aggregateWithMetadata = await this.virtualItemRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            var request = new VirtualItemChangeCollectionItemsHaveCustomOrderRequest
                {
                    CollectionItemsHaveCustomOrder = collectionItemsHaveCustomOrder
                };

            // Only the flag is applied to the aggregate; the order itself lives in the separate
            // repository.
            aggregateWithMetadata.Aggregate.Apply(request);

            await this.virtualItemRepository.UpdateAsync(
                aggregateWithMetadata,
                command.Request,
                command.CreatedByUserId,
                cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Stores an uploaded image, then records it on the aggregate and returns the updated
        /// model.
        /// </summary>
        public async Task<VirtualItemModel> HandleAsync(
            VirtualItemCommand<VirtualItemUploadImageRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            // 6 * 1000000 is 6,000,000: a file of exactly 6,000,000 bytes passes, and 6,000,001 is
            // rejected.
            if (command.Request.File.Length > 6 * 1000000)
            {
                throw new InvalidOperationException("File cannot be larger than 6,000,000 bytes");
            }

            // The image is stored before the aggregate is loaded, and the stored model it returns
            // is what goes onto the aggregate.
            var image = await this.virtualItemImageRepository.InsertAsync(
                command.Identifier,
                command.Request.File,
                cancellationToken).ConfigureAwait(false);

            var request = new VirtualItemChangeImageRequest
            {
                Image = image
            };

            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(
                command.Identifier,
                cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(request);

            // The repository gets the built VirtualItemChangeImageRequest, the same object that
            // was applied to the aggregate.
            var model = await this.virtualItemRepository.UpdateAsync(
                    aggregateWithMetadata,
                    request,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);

            await this.virtualItemPropertyCalculator.AddPropertiesAsync(model, cancellationToken: cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Clears the image by applying the request to the loaded aggregate; the ETag is validated
        /// first, as in the other edit handlers.
        /// </summary>
        public async Task<VirtualItemModel> HandleAsync(
            VirtualItemCommand<VirtualItemRemoveImageRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(
                    command.Identifier,
                    cancellationToken)
                .ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.virtualItemRepository.UpdateAsync(
                    aggregateWithMetadata,
                    command.Request,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);

            await this.virtualItemPropertyCalculator.AddPropertiesAsync(model, cancellationToken: cancellationToken).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// Builds one text from the name and the non-empty description fields, each followed by a
        /// line break, then returns the absolute value of its stable hash as a decimal string.
        /// Empty fields add nothing, so Name "Lamp" with ShortDescription "Red" and with
        /// LongDescription "Red" both give "Lamp", a line break, "Red", a line break, and the same
        /// ZLUN.
        /// </summary>
        private string GetZLUN(VirtualItemCreateRequest request)
        {
            RequiredStringValidator.Validate(request.Name, nameof(request.Name));

            var stringBuilder = new StringBuilder();

            // Name always comes first, followed by LongDescription, ShortDescription and
            // Description in that fixed order.
            stringBuilder.AppendLine(request.Name);

            if (!string.IsNullOrEmpty(request.LongDescription))
            {
                stringBuilder.AppendLine(request.LongDescription);
            }

            if (!string.IsNullOrEmpty(request.ShortDescription))
            {
                stringBuilder.AppendLine(request.ShortDescription);
            }

            if (!string.IsNullOrEmpty(request.Description))
            {
                stringBuilder.AppendLine(request.Description);
            }

            // Section texts are added in list order, so reordering sections changes the text and
            // usually the hash; sections with empty text add nothing.
            if (request.DescriptionSections != null && request.DescriptionSections.Any())
            {
                foreach (var section in request.DescriptionSections)
                {
                    if (!string.IsNullOrEmpty(section.Text))
                    {
                        stringBuilder.AppendLine(section.Text);
                    }
                }
            }

            // Math.Abs removes the sign, so a hash and its negation produce the same ZLUN.
            return Math.Abs(GetStableHashCode(stringBuilder.ToString())).ToString();
        }

        /// <summary>
        /// Hash of the text that is the same in every process and after every restart.
        /// </summary>
        private static int GetStableHashCode(string text)
        {
            // Unchecked lets the multiplication wrap around in 32 bits instead of throwing. Each
            // UTF-16 character is XORed into the hash, which is then multiplied, so the result
            // depends on the order of the characters. It does not use string.GetHashCode, which
            // can differ between processes.
            unchecked
            {
                var hash = (int)2166136261;

                foreach (var c in text)
                {
                    hash = (hash ^ c) * 16777619;
                }

                return hash;
            }
        }

        /// <summary>
        /// Loads all section options and throws ObjectNotFoundException for the first requested id
        /// that is not among them. A null or empty sequence returns without a query.
        /// </summary>
        private async Task ValidateDescriptionSectionIdsAsync(
            IEnumerable<string> sectionIds,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (sectionIds == null || !sectionIds.Any())
            {
                return;
            }

            var allOptions = await this.virtualItemDescriptionSectionOptionQueryHandler.HandleAsync(
                new VirtualItemDescriptionSectionOptionGetAllQuery(),
                cancellationToken).ConfigureAwait(false);

            var allIds = new HashSet<string>();

            // A null or empty option list leaves the set empty, so any requested id then fails.
            if (allOptions != null && allOptions.Any())
            {
                allIds.UnionWith(allOptions.Select(s => s.Id));
            }

            foreach (var sectionId in sectionIds)
            {
                if (!allIds.Contains(sectionId))
                {
                    throw new ObjectNotFoundException($"VirtualItemDescriptionSectionOption {sectionId} not found.");
                }
            }
        }

        /// <summary>
        /// Sets IsCollection to true on a parent that has just gained a child; no children query is
        /// needed, because the link was just added.
        /// </summary>
        private async Task SetItemIsCollectionToTrueAsync(
            string id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(id, nameof(id));

            var virtualItemModel = await this.virtualItemRepository.LoadAsync(new VirtualItemIdentifier(id), cancellationToken)
                .ConfigureAwait(false);

            // Writes nothing when the flag is already true.
            if (virtualItemModel.Aggregate.IsCollection)
            {
                return;
            }

            var request = new VirtualItemChangeIsCollectionRequest { IsCollection = true };

            virtualItemModel.Aggregate.Apply(request);

            // This update passes no user id, leaving that parameter at its default.
            await this.virtualItemRepository.UpdateAsync(virtualItemModel, request, cancellationToken:cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reports whether any item lists the given id in its CollectionIds. It pages one item at a
        /// time and stops at the first non-empty page.
        /// </summary>
        private async Task<bool> IsCollectionAsync(
            string id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(id, nameof(id));

            string continuationToken = null;

            while (true)
            {
                var pagedResultModel = await this.virtualItemQueryHandler.HandleAsync(
                        new VirtualItemGetAllQuery
                        {
                            CollectionIds = new[] { id },
                            PageParameters = new PageParametersModel
                            {
                                ContinuationToken = continuationToken,
                                MaxItemCount = 1
                            }
                        },
                        cancellationToken)
                    .ConfigureAwait(false);

                // A page can be empty yet still return a continuation token, so an empty page
                // alone does not end the search. For example, an empty first page with a token
                // followed by a page holding one item gives true.
                if (pagedResultModel.Items != null && pagedResultModel.Items.Any())
                {
                    return true;
                }

                // Only a missing continuation token ends the loop, and then the result is false.
                if (pagedResultModel.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pagedResultModel.ContinuationToken;
            }

            return false;
        }

        /// <summary>
        /// Recomputes a parent's IsCollection from its stored children and writes only when the
        /// value changes.
        /// </summary>
        private async Task UpdateItemIsCollectionAsync(
            string id,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(id, nameof(id));

            // Children are counted before the aggregate is loaded, and the flag is then compared
            // with the loaded value.
            var isCollection = await this.IsCollectionAsync(id, cancellationToken).ConfigureAwait(false);

            var virtualItemModel = await this.virtualItemRepository.LoadAsync(new VirtualItemIdentifier(id), cancellationToken)
                .ConfigureAwait(false);

            if (virtualItemModel.Aggregate.IsCollection == isCollection)
            {
                return;
            }

            var request = new VirtualItemChangeIsCollectionRequest { IsCollection = isCollection };

            virtualItemModel.Aggregate.Apply(request);

            await this.virtualItemRepository.UpdateAsync(virtualItemModel, request, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes one parent id from a child. It does nothing when the child has no CollectionIds
        /// or does not list that parent, so calling it twice is harmless.
        /// </summary>
        private async Task HandleAsync(
            VirtualItemCommand<VirtualItemRemoveCollectionIdRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(
                    command.Identifier,
                    cancellationToken)
                .ConfigureAwait(false);

            if (aggregateWithMetadata.Aggregate.CollectionIds == null ||
                !aggregateWithMetadata.Aggregate.CollectionIds.Contains(command.Request.CollectionId))
            {
                return;
            }

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            await this.virtualItemRepository.UpdateAsync(
                    aggregateWithMetadata,
                    command.Request,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Adds one parent id to a child. It does nothing when the child already lists it, so the
        /// same id is never appended twice by this path.
        /// </summary>
        private async Task HandleAsync(
            VirtualItemCommand<VirtualItemAddCollectionIdRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var aggregateWithMetadata = await this.virtualItemRepository.LoadAsync(
                    command.Identifier,
                    cancellationToken)
                .ConfigureAwait(false);

            if (aggregateWithMetadata.Aggregate.CollectionIds != null &&
                aggregateWithMetadata.Aggregate.CollectionIds.Contains(command.Request.CollectionId))
            {
                return;
            }

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            await this.virtualItemRepository.UpdateAsync(
                    aggregateWithMetadata,
                    command.Request,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Throws ObjectNotFoundException for the first id missing from a single unpaged query by
        /// ids. A null or empty sequence returns at once, and every id is validated before the
        /// query runs.
        /// </summary>
        private async Task ValidateVirtualItemIdsAsync(
            IEnumerable<string> ids,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (ids == null || !ids.Any())
            {
                return;
            }

            foreach (var id in ids)
            {
                RequiredStringValidator.Validate(id, nameof(id));
            }

            var model = await this.virtualItemQueryHandler.HandleAsync(
                    new VirtualItemGetAllQuery
                    {
                        Ids = ids,
                        Paged = false
                    },
                    cancellationToken)
                .ConfigureAwait(false);

            var items = model.Items;
            var allIds = new HashSet<string>();

            // A null or empty result leaves the set empty, so every id is then reported as not
            // found.
            if (items != null && items.Any())
            {
                allIds.UnionWith(items.Select(i => i.Id));
            }

            foreach (var id in ids)
            {
                if (!allIds.Contains(id))
                {
                    throw new ObjectNotFoundException($"Virtual Item {id} is not found");
                }
            }
        }

        /// <summary>
        /// Looks the name up and treats a found item as a conflict. Only ObjectNotFoundException is
        /// caught, so the InvalidOperationException thrown inside the try still reaches the caller.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(name, nameof(name));

            try
            {
                await this.virtualItemQueryHandler.HandleAsync(
                    new VirtualItemGetByNameQuery
                    {
                        Name = name
                    }).ConfigureAwait(false);

                throw new InvalidOperationException($"Name '{name}' is already in use");
            }
            catch (ObjectNotFoundException)
            {
            }
        }

        /// <summary>
        /// Same lookup pattern for LegacyId; a null or empty legacy id is never checked.
        /// </summary>
        private async Task ValidateLegacyIdIsNotInUseAsync(string legacyId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrEmpty(legacyId))
            {
                return;
            }

            try
            {
                await this.virtualItemQueryHandler.HandleAsync(
                    new VirtualItemGetByLegacyIdQuery
                    {
                        LegacyId = legacyId
                    },
                    cancellationToken).ConfigureAwait(false);

                throw new InvalidOperationException($"LegacyId '{legacyId}' is already in use");
            }
            catch (ObjectNotFoundException)
            {

            }
        }
    }
}
