/*
 * Handles create, add and change commands for question option groups. Before writing anything,
 * each path checks that the name is free and that every referenced question option id exists. It
 * then builds or updates the aggregate and returns the model the repository gives back. Create
 * gets a new id from GuidId.GetNewId, while add requires the caller to supply the id. Change loads
 * the stored aggregate first and checks the name again only when it differs ignoring case. Name
 * lookups go to the group reader, and option existence lookups go to the question option query
 * handler page by page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands
{
    public class QuestionOptionGroupCommandHandler : IQuestionOptionGroupCommandHandler
    {
        private readonly IQuestionOptionGroupRepository questionOptionGroupRepository;
        private readonly IQuestionOptionGroupReader questionOptionGroupReader;
        private readonly IQuestionOptionQueryHandler questionOptionQueryHandler;

        public QuestionOptionGroupCommandHandler(IQuestionOptionGroupRepository questionOptionGroupRepository, IQuestionOptionGroupReader questionOptionGroupReader, IQuestionOptionQueryHandler questionOptionQueryHandler
        )
        {
            this.questionOptionGroupRepository = questionOptionGroupRepository;
            this.questionOptionGroupReader = questionOptionGroupReader;
            this.questionOptionQueryHandler = questionOptionQueryHandler;
        }

        public async Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupCommand<QuestionOptionGroupCreateRequest> command, CancellationToken cancellationToken = default)
        {
            await ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateQuestionOptionIdsAsync(command.Request.QuestionOptionIds, cancellationToken).ConfigureAwait(false);

            // The id is set only after both checks pass and replaces any id the caller put in the
            // identifier; because the command's own identifier is changed, the caller can read the
            // new id from it afterwards.
            command.Identifier.Id = GuidId.GetNewId();
            var aggregate = new QuestionOptionGroupAggregate(command.Identifier, command.Request);

            return await questionOptionGroupRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Validates the name with RequiredStringValidator before any query, then asks for at most
        /// one group with this name, because a single hit is enough to reject it.
        /// </summary>
        private async Task ValidateNameIsNotIsUseAsync(string name, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(name, "Name");

            var existQuestionOptionGroupResult = await questionOptionGroupReader.HandleAsync(new QuestionOptionGroupGetAllQuery
            {
                Name = name,
                PageParameters = new PageParametersModel
                {
                    MaxItemCount = 1
                }
            }, cancellationToken).ConfigureAwait(false);

            // A null Items list counts the same as an empty one, meaning the name is free.
            if (existQuestionOptionGroupResult.Items != null && existQuestionOptionGroupResult.Items.Any()) throw new InvalidOperationException($"Name '{name}' is already in use");
        }

        private async Task ValidateQuestionOptionIdsAsync(IEnumerable<string> questionOptionIds, CancellationToken cancellationToken = default)
        {
            // These are the same empty and duplicate checks the aggregate makes, so a bad list
            // fails here before any question option query is sent.
            if (questionOptionIds == null || !questionOptionIds.Any()) throw new InvalidOperationException("QuestionOptionIds must have at least 1 QuestionOption");
            if (questionOptionIds.Count() != questionOptionIds.Distinct().Count()) throw new InvalidOperationException("QuestionOptionIds must be unique");

            // Each id must appear among the returned options. For example, with ids ["a","b"], if
            // only "a" comes back, ObjectNotFoundException is thrown for "b". The first missing id
            // in input order is the one reported.
            var allOptions = (await GetAllQuestionOptionsAsync(questionOptionIds, cancellationToken).ConfigureAwait(false))?.ToDictionary(q => q.Id) ?? new Dictionary<string, QuestionOptionModel>();
            foreach (var questionOptionId in questionOptionIds)
            {
                if (!allOptions.ContainsKey(questionOptionId)) throw new ObjectNotFoundException($"Question Option {questionOptionId} not found");
            }
        }

        /// <summary>
        /// Collects every matching question option by repeating the query with the full id list, at
        /// most 1000 items per page, and feeding each returned continuation token into the next
        /// call.
        /// </summary>
        private async Task<IEnumerable<QuestionOptionModel>> GetAllQuestionOptionsAsync(IEnumerable<string> questionOptionIds, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var allQuestionOptions = new List<QuestionOptionModel>();

            do
            {
                var result = await questionOptionQueryHandler.HandleAsync(new QuestionOptionGetAllQuery
                {
                    Ids = questionOptionIds,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any()) allQuestionOptions.AddRange(result.Items);
                // A null token from the handler ends the loop; any other value fetches another
                // page.
                continuationToken = result.ContinuationToken;
            } while (continuationToken != null);

            return allQuestionOptions;
        }

        public async Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupCommand<QuestionOptionGroupAddRequest> command, CancellationToken cancellationToken = default)
        {
            // Add takes its id from the caller, so it must be present before the name and option
            // checks run.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            await ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            await ValidateQuestionOptionIdsAsync(command.Request.QuestionOptionIds, cancellationToken).ConfigureAwait(false);

            var aggregate = new QuestionOptionGroupAggregate(command.Identifier, command.Request);

            return await questionOptionGroupRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<QuestionOptionGroupModel> HandleAsync(QuestionOptionGroupCommand<QuestionOptionGroupChangeRequest> command, CancellationToken cancellationToken = default)
        {
            // The group is loaded before any checks, and the loaded wrapper is passed to
            // UpdateAsync later together with its metadata.
            var questionOptionGroupAggregateWithMetadata = await questionOptionGroupRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            await ValidateQuestionOptionIdsAsync(command.Request.QuestionOptionIds, cancellationToken).ConfigureAwait(false);

            // This validation runs before the comparison below, which calls ToLowerInvariant on
            // the request name.
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            // The comparison ignores case: renaming "Red" to "red" skips the in-use lookup, while
            // "Red" to "Blue" runs it.
            if (questionOptionGroupAggregateWithMetadata.Aggregate.Name.ToLowerInvariant() != command.Request.Name.ToLowerInvariant()) await ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

            // Apply goes through the aggregate setters, so the option id rules are enforced a
            // second time on the loaded aggregate.
            questionOptionGroupAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await questionOptionGroupRepository.UpdateAsync(questionOptionGroupAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }
    }
}
