/*
 * Handles commands that create, remove and bulk-replace contraindications, each linking one
 * question result to one withheld item id. A single create checks the item id by parsing it and
 * looking the item up, then stores the record under a key built from question, result and item, so
 * the remove path has to rebuild exactly that key. The bulk change loads the existing records for
 * a question and result and diffs them against the incoming list. It then validates the new ids in
 * batches per item type and reuses the single create and remove handlers for each id, running all
 * additions before any removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Contraindication.Aggregate;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Contraindication.Common;
using Bratalor.Insights.Cloud.Domain.Contraindication.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Commands
{
    /// <summary>
    /// The readers for distributor products, virtual items, questions and option groups are used
    /// only for validation; writes go through the contraindication repository alone.
    /// </summary>
    public class ContraindicationCommandHandler : IContraindicationCommandHandler
    {
        private readonly IContraindicationRepository contraindicationRepository;
        private readonly IContraindicationQueryHandler contraindicationQueryHandler;
        private readonly IDistributorProductReader distributorProductReader;
        private readonly IVirtualItemReader virtualItemReader;
        private readonly IQuestionReader questionReader;
        private readonly IQuestionOptionGroupReader questionOptionGroupReader;

        public ContraindicationCommandHandler(IContraindicationRepository contraindicationRepository, 
            IContraindicationQueryHandler contraindicationQueryHandler, 
            IDistributorProductReader distributorProductReader, 
            IVirtualItemReader virtualItemReader,
            IQuestionReader questionReader,
            IQuestionOptionGroupReader questionOptionGroupReader)
        {
            this.contraindicationRepository = contraindicationRepository;
            this.contraindicationQueryHandler = contraindicationQueryHandler;
            this.distributorProductReader = distributorProductReader;
            this.virtualItemReader = virtualItemReader;
            this.questionReader = questionReader;
            this.questionOptionGroupReader = questionOptionGroupReader;
        }

        /// <summary>
        /// Returns the model from the repository insert. Any Id already on command.Identifier is
        /// overwritten, so callers cannot choose the key.
        /// </summary>
        public async Task<ContraindicationModel> HandleAsync(ContraindicationCommand<ContraindicationCreateRequest> command, CancellationToken cancellationToken = default)
        {
            // Validate the WithheldItemId
            if( command.Request.ItemValidationCompleted == false )
            {
                // This is skipped when ItemValidationCompleted is true, which the bulk path sets
                // after checking all its added ids in one batched pass. A malformed id makes the
                // parser throw here, before anything is written.
                await ValidateItemIdAsync(command.Request.WithheldItemId, cancellationToken).ConfigureAwait(false);
            }
            

            // Now we know the ID is valid (or we don't care) generate the ID consistently
            command.Identifier.Id = command.Request.QuestionId + "." + command.Request.Result + ".." + command.Request.WithheldItemId;

            // The Id built just above is QuestionId + "." + Result + ".." + WithheldItemId; for
            // question "q1", result "yes" and item "virtualitems.v9" it is
            // "q1.yes..virtualitems.v9". The removal loop below rebuilds this same string, so the
            // two must change together.
            var aggregate = new ContraindicationAggregate(command.Identifier, command.Request);
            var result = await contraindicationRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Deletes by identifier alone, so the identifier must already hold the composite Id that
        /// the create path produced.
        /// </summary>
        public async Task HandleAsync(ContraindicationCommand<ContraindicationRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            await contraindicationRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks a single item id. The parser decides whether the id names a distributor product
        /// or a virtual item, and the matching reader is asked for it; the returned model is
        /// discarded.
        /// </summary>
        private async Task ValidateItemIdAsync(string requestItemId, CancellationToken cancellationToken = default)
        {
            var parsed = ContraindicationItemIdParser.Parse(requestItemId);

            if (parsed is DistributorProductIdentifier dp)
            {
                var distributorProductId = new DistributorProductGetByIdQuery() { DistributorId = dp.DistributorId, Id = dp.Id };
                await distributorProductReader.HandleAsync(distributorProductId, cancellationToken).ConfigureAwait(false);
            }
            else if (parsed is VirtualItemIdentifier vi)
            {
                var virtualItemId = new VirtualItemGetByIdQuery() { Id = vi.Id };
                await virtualItemReader.HandleAsync(virtualItemId, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // Parse returns only the two identifier types or throws, so this branch is reached
                // only if the parser gains a type that has no case here.
                throw new InvalidOperationException("Unknown Contraindication Type " + parsed.GetType().Name);
            }
        }

        /// <summary>
        /// Batch form of the single-id check, used by the bulk change; it returns at once for null
        /// or empty input.
        /// </summary>
        private async Task ValidateContraindicationIdsAsync(IEnumerable<string> contraindicationIds, CancellationToken cancellationToken = default)
        {
            if(contraindicationIds == null || contraindicationIds.Any() == false )
            {
                return;
            }

            // Ids are grouped by the class name of their parsed identifier so that each group goes
            // to one batched helper; a malformed id makes Parse throw during grouping.
            var itemIdsByType = contraindicationIds.GroupBy(v => ContraindicationItemIdParser.Parse(v).GetType().Name);


            foreach(var itemType in itemIdsByType )
            {
                if( itemType.Key == nameof(DistributorProductIdentifier))
                {
                    // Each id is parsed a second time to get the typed identifier, because the
                    // grouping kept only the raw strings.
                    await ValidateDistributorProductIdsAsync(itemType.Select(v => (DistributorProductIdentifier)ContraindicationItemIdParser.Parse(v)).ToList(), cancellationToken).ConfigureAwait(false);

                }
                else if( itemType.Key == nameof(VirtualItemIdentifier))
                {
                    await ValidateVirtualItemIdsAsync(itemType.Select(v => (VirtualItemIdentifier)ContraindicationItemIdParser.Parse(v)).ToList(), cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    throw new InvalidOperationException("Unknown type for Contraindication Item " + itemType.Key);
                }
            }
        }

        /// <summary>
        /// Confirms that every virtual item id exists. The ids are split with ChunkBy(100), and
        /// each chunk is queried as a set with paging, rather than with one lookup per id.
        /// </summary>
        private async Task ValidateVirtualItemIdsAsync(IEnumerable<VirtualItemIdentifier> identifiers, CancellationToken cancellationToken = default)
        {
            if( identifiers == null || identifiers.Any() == false )
            {
                return;
            }

            var chunks = identifiers.Select(i => i.Id).ToList().ChunkBy(100);

            foreach(var chunk in chunks )
            {
                // The token and the found-id set are reset for each chunk, so paging state from
                // one chunk never carries into the next.
                string continuationToken = null;
                var idHashSet = new HashSet<string>();

                // Loops until the reader returns a null continuation token, adding each page's ids
                // to the set; a page with null or no items adds nothing, but its token is still
                // followed.
                while( true )
                {
                    var virtualItemQuery = new VirtualItemGetAllQuery()
                    {
                        Ids = chunk,
                        PageParameters = new PageParametersModel()
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        }
                    };

                    var virtualItemResult = await virtualItemReader.HandleAsync(virtualItemQuery, cancellationToken).ConfigureAwait(false);

                    if (virtualItemResult.Items != null && virtualItemResult.Items.Any())
                    {
                        idHashSet.UnionWith(virtualItemResult.Items.Select(i => i.Id));
                    }

                    if (virtualItemResult.ContinuationToken == null)
                    {
                        break;
                    }
                    else
                    {
                        continuationToken = virtualItemResult.ContinuationToken;
                    }
                }

                // Every requested id must have come back. For chunk [a, b] where only a was
                // returned, this throws ObjectNotFoundException naming b.
                foreach(var id in chunk )
                {
                    if( idHashSet.Contains(id) == false )
                    {
                        throw new ObjectNotFoundException("Virtual Item " + id + " not found");
                    }
                }
            }
        }

        /// <summary>
        /// The same check for distributor products, except that ids are first grouped by
        /// DistributorId because each query is scoped to a single distributor. Chunking and paging
        /// then run inside each group as they do for virtual items.
        /// </summary>
        private async Task ValidateDistributorProductIdsAsync(IEnumerable<DistributorProductIdentifier> identifiers, CancellationToken cancellationToken = default)
        {
            if (identifiers == null || identifiers.Any() == false)
            {
                return;
            }

            var distributorProductsByDistributorId = identifiers.GroupBy(i => i.DistributorId);

            foreach(var group in distributorProductsByDistributorId )
            {
                var chunks = group.Select(i => i.Id).ToList().ChunkBy(100);

                foreach (var chunk in chunks)
                {
                    string continuationToken = null;
                    var idHashSet = new HashSet<string>();

                    while (true)
                    {
                        var distributorProductQuery = new DistributorProductGetAllQuery()
                        {
                            DistributorId = group.Key,

                            Ids = chunk,

                            PageParameters = new PageParametersModel()
                            {
                                ContinuationToken = continuationToken,
                                MaxItemCount = 1000
                            }
                        };

                        var distributorProductsResult = await distributorProductReader.HandleAsync(distributorProductQuery, cancellationToken).ConfigureAwait(false);

                        if (distributorProductsResult.Items != null && distributorProductsResult.Items.Any())
                        {
                            idHashSet.UnionWith(distributorProductsResult.Items.Select(i => i.Id));
                        }

                        if (distributorProductsResult.ContinuationToken == null)
                        {
                            break;
                        }
                        else
                        {
                            continuationToken = distributorProductsResult.ContinuationToken;
                        }
                    }

                    foreach (var id in chunk)
                    {
                        if (idHashSet.Contains(id) == false)
                        {
                            // The message joins the distributor id and product id with a dot, e.g.
                            // "Distributor Product d1.p7 not found".
                            throw new ObjectNotFoundException("Distributor Product " + group.Key + "." + id + " not found");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the whole set of withheld items for one question result with the incoming list.
        /// For existing {A, B} and incoming {B, C}, C is created, A is removed and B is left alone;
        /// a null or empty list removes every existing record.
        /// </summary>
        public async Task HandleAsync(ContraindicationCommand<ContraindicationChangeContraindicationItemsRequest> command, CancellationToken cancellationToken = default)
        {
            // Both keys are checked first, and then ValidateQuestionResultAsync checks the
            // question and result before any record is read or changed.
            RequiredStringValidator.Validate(command.Request.QuestionId, nameof(command.Request.QuestionId));
            RequiredStringValidator.Validate(command.Request.Result, nameof(command.Request.Result));

            // Make sure the question and result are valid
            await ValidateQuestionResultAsync(command.Request.QuestionId, command.Request.Result, cancellationToken).ConfigureAwait(false);

            // Get all the existing contraindication items for the question and result
            var existingContraindications = (await contraindicationQueryHandler.HandleAsync(new ContraindicationGetAllQuery() 
            {
                QuestionId = command.Request.QuestionId,
                Result = command.Request.Result,
                Paged = false

            }
            , cancellationToken).ConfigureAwait(false)).Items;

            // Paged = false above requests all existing records in one result; a null Items list
            // is treated as no existing records.
            var existingWithheldItemIds = existingContraindications?.Select(v => v.WithheldItemId).ToList();


            // Check the incoming Ids for validity
            if (command.Request.WithheldItemIds != null && command.Request.WithheldItemIds.Any() )
            {
                // Null or empty entries are rejected before the diff, so they never reach the
                // parser as ids.
                if (command.Request.WithheldItemIds.Any(string.IsNullOrEmpty))
                {
                    throw new InvalidOperationException("ItemIds entries cannot be empty");
                }

                // Duplicates are rejected here instead of being silently merged by the HashSets
                // below; [A, A] has 1 distinct value out of 2 entries and throws.
                if( command.Request.WithheldItemIds.Distinct().Count() != command.Request.WithheldItemIds.Count())
                {
                    throw new InvalidOperationException("ItemIds must be unique");
                }
            }

            // Do a diff
            var addedIds = command.Request.WithheldItemIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.WithheldItemIds);
            // The existing ids are copied into two sets because ExceptWith changes its target:
            // existingIds stays whole for subtracting, while removedIds is reduced.
            var existingIds = existingWithheldItemIds == null ? new HashSet<string>() : new HashSet<string>(existingWithheldItemIds);
            var removedIds = existingWithheldItemIds == null ? new HashSet<string>() : new HashSet<string>(existingWithheldItemIds);
            var incomingIds = command.Request.WithheldItemIds == null ? new HashSet<string>() : new HashSet<string>(command.Request.WithheldItemIds);

            // addedIds becomes incoming minus existing, and removedIds below becomes existing
            // minus incoming; ids present in both drop out of each.
            addedIds.ExceptWith(existingIds);
            removedIds.ExceptWith(incomingIds);

            // All added ids are validated together before the first insert, so an unknown id fails
            // the command before any addition is created.
            if (addedIds.Any())
            {
                // Check to make sure the added Ids are valid
                await ValidateContraindicationIdsAsync(addedIds, cancellationToken).ConfigureAwait(false);

                // Add the new contraindication items
                foreach (var addedId in addedIds)
                {
                    var createRequest = new ContraindicationCreateRequest()
                    {
                        QuestionId = command.Request.QuestionId,
                        Result = command.Request.Result,
                        WithheldItemId = addedId,
                        ItemValidationCompleted = true // Since we just validated them above
                    };

                    var contraindicationCommand = new ContraindicationCommand<ContraindicationCreateRequest>(new ContraindicationIdentifier(), createRequest, command.CreatedByUserId);

                    // Going through the single-create handler keeps the stored Id in the same
                    // format, and the flag set above stops it from looking each item up again.
                    await HandleAsync(contraindicationCommand, cancellationToken).ConfigureAwait(false);
                }
            }

            // Removals run only after every addition has been inserted.
            if( removedIds.Any())
            {
                // Remove items from contraindication
                foreach( var removedId in removedIds)
                {
                    // This create request only holds the three parts of the key; it is never
                    // handled.
                    var request = new ContraindicationCreateRequest()
                    {
                        QuestionId = command.Request.QuestionId,
                        Result = command.Request.Result,
                        WithheldItemId = removedId
                    };

                    var contraindicationCommand = new ContraindicationCommand<ContraindicationRemoveRequest>(new ContraindicationIdentifier(), new ContraindicationRemoveRequest(), command.CreatedByUserId);
                    // Rebuilds the same QuestionId.Result..WithheldItemId key as the create path
                    // so the delete targets the stored record; no ETag is set on this identifier.
                    contraindicationCommand.Identifier.Id = request.QuestionId + "." + request.Result + ".." + request.WithheldItemId;

                    await HandleAsync(contraindicationCommand, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Loads the question by id and, only when it has a QuestionOptionGroupId, its option
        /// group; QuestionResultValidator then judges the result against them, with optionGroup
        /// left null for questions without a group.
        /// </summary>
        private async Task ValidateQuestionResultAsync(string questionId, string result, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(questionId, nameof(questionId));
            RequiredStringValidator.Validate(result, nameof(result));

            QuestionModel question = await questionReader.HandleAsync(new QuestionGetByIdQuery() { Id = questionId }, cancellationToken).ConfigureAwait(false);
            QuestionOptionGroupModel optionGroup = null;

            if (question.QuestionOptionGroupId != null)
            {
                optionGroup = await questionOptionGroupReader.HandleAsync(new QuestionOptionGroupGetByIdQuery() { Id = question.QuestionOptionGroupId}, cancellationToken).ConfigureAwait(false);
            }

            QuestionResultValidator.ValidateQuestionResult(result, question, optionGroup);

        }
    }
}
