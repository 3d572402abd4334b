/*
 * Saves a questionnaire result as an upsert. HandleAsync checks the identifier, drops answers with
 * empty text, then validates what remains against the questionnaire version: it loads the
 * questionnaire, fetches its questions in batches, keeps those matching the client context, and
 * checks unknown ids, required questions and each answer value. Only after validation passes does
 * it load the stored aggregate; a missing one is inserted, an existing one is changed through
 * Apply and updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands
{
    public class QuestionnaireResultCommandHandler
        : IQuestionnaireResultCommandHandler
    {
        /// <summary>
        /// Repository used for LoadAsync, InsertAsync and UpdateAsync of the aggregate.
        /// </summary>
        private readonly IQuestionnaireResultRepository questionnaireResultRepository;
        private readonly IClientReader clientReader;
        private readonly IQuestionnaireReader questionnaireReader;
        private readonly IQuestionReader questionReader;
        private readonly IQuestionOptionGroupQueryHandler questionOptionGroupQueryHandler;

        public QuestionnaireResultCommandHandler(IQuestionnaireResultRepository questionnaireResultRepository
            , IClientReader clientReader
            , IQuestionnaireReader questionnaireReader
            , IQuestionReader questionReader
            , IQuestionOptionGroupQueryHandler questionOptionGroupQueryHandler)
        {
            this.questionnaireResultRepository = questionnaireResultRepository;
            this.clientReader = clientReader;
            this.questionnaireReader = questionnaireReader;
            this.questionReader = questionReader;
            this.questionOptionGroupQueryHandler = questionOptionGroupQueryHandler;
        }

        /// <exception cref="ObjectNotFoundException">If the questionnaire does not exist.</exception>
        public async Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultCommand<QuestionnaireResultAddRequest> command, CancellationToken cancellationToken = default)
        {
            // A missing request raises ArgumentNullException, and the three identifier parts go
            // through RequiredStringValidator before any store is read.
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));

            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(command.Identifier.ClientId, nameof(command.Identifier.ClientId));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            // Blank answers are removed before validation, so an empty answer to an optional
            // question counts as unanswered, while on a required question it fails as missing.
            // Example: results a="x" and b="" leave only a; if b is required, validation throws
            // "is required".
            command.Request.QuestionResults = RemoveNullResults(command.Request.QuestionResults);

            // The result's own Id is passed as the questionnaire Id, so a result is stored under
            // the same id as the questionnaire it answers, at the version named in the request.
            await ValidateAsync(command.Request.ClientContext, new QuestionnaireReferenceModel { Id = command.Identifier.Id, Version = command.Request.QuestionnaireVersion },
                                command.Request.QuestionResults, cancellationToken).ConfigureAwait(false);

            AggregateWithMetadata<QuestionnaireResultAggregate>? currentAggregateWithMetadata;

            // A not-found load becomes null so one call can either create or update; other
            // exceptions from LoadAsync propagate.
            try
            {
                currentAggregateWithMetadata = await questionnaireResultRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                currentAggregateWithMetadata = null;
            }

            if (currentAggregateWithMetadata is null)
            {
                var aggregate = new QuestionnaireResultAggregate(command.Identifier, command.Request);

                return await questionnaireResultRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            }

            // The change request reuses the already filtered answers, so the stored answer set is
            // replaced by the new one.
            currentAggregateWithMetadata.Aggregate.Apply(new QuestionnaireResultChangeRequest
            {
                QuestionnaireVersion = command.Request.QuestionnaireVersion,
                QuestionResults = command.Request.QuestionResults
            });

            return await questionnaireResultRepository.UpdateAsync(currentAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns a materialised list of answers whose Result is neither null nor empty, or null
        /// when the input is null, empty or entirely blank. Example: (a,"1") and (b,null) give just
        /// a; (b,"") alone gives null.
        /// </summary>
        private IEnumerable<QuestionnaireResultQuestionResultModel>? RemoveNullResults(IEnumerable<QuestionnaireResultQuestionResultModel>? questionResults)
        {
            if (questionResults == null || !questionResults.Any())
                return null;

            var result = questionResults.Where(r => !String.IsNullOrEmpty(r.Result)).ToList();

            if (!result.Any())
                return null;

            return result;
        }

        /// <exception cref="ObjectNotFoundException">If the question does not exist in the quesitonnaire with a matching client context.</exception>
        /// <exception cref="InvalidOperationException">If there are duplicate ids.  Or if the Question is required but the QuestionResult is missing or blank.</exception>
        private async Task ValidateAsync(ClientContextModel? clientContext, QuestionnaireReferenceModel questionnaireReference,
                                         IEnumerable<QuestionnaireResultQuestionResultModel>? questionResults, CancellationToken cancellationToken)
        {
            //Get Questionnaire Section Questions
            var questionnaire = await questionnaireReader.HandleAsync(new QuestionnaireGetByIdAndVersionQuery
            {
                Id = questionnaireReference.Id,
                Version = questionnaireReference.Version
            }, cancellationToken).ConfigureAwait(false);

            // Flattens all section questions, skipping sections without a Questions list; a
            // questionnaire with no sections yields an empty sequence.
            var questionnaireQuestions = questionnaire.Sections?.Where(s => s.Questions != null)?.SelectMany(s => s.Questions) ?? new List<QuestionnaireSectionQuestionModel>();

            // Question ids must be unique across all sections, since ToDictionary throws
            // ArgumentException on a repeated key.
            var questionnaireQuestionDictionary = questionnaireQuestions.ToDictionary(q => q.Id);

            var questionnaireQuestionIds = questionnaireQuestions.Select(q => q.Id).Distinct().ToList();

            var questions = await GetQuestionsAsync(questionnaireQuestionIds, cancellationToken).ConfigureAwait(false);

            // Questions whose client restrictions do not match the context are removed, so for
            // this client they count as absent: answers to them are rejected and their Required
            // flag is never checked.
            if (questions != null && questions.Any())
            {
                questions = questions?
                    .Where(q => ClientRestrictionMatcher.MatchesContext(q.ClientRestrictions, clientContext))
                    .ToList();
            }

            // When no questions were found the set is empty, which makes any submitted answer fail
            // the existence check below.
            var validQuestionIds = questions == null
                ? new HashSet<string>()
                : new HashSet<string>(questions.Select(q => q.Id));

            if (questionResults != null)
            {
                // Duplicates are rejected first, which also keeps the ToDictionary call below from
                // meeting a repeated key.
                ValidateUniqueQuestionIds(questionResults);

                // Validate that all the question Questions Results Exist
                foreach (var questionResult in questionResults)
                {
                    if (!validQuestionIds.Contains(questionResult.Id))
                        throw new ObjectNotFoundException("Question " + questionResult.Id + " does not exist in the questionnaire with the given client context");
                }
            }

            // With no answers an empty dictionary is used, so every required visible question then
            // fails as missing.
            var questionResultDictionary = questionResults?.ToDictionary(q => q.Id) ?? new Dictionary<string, QuestionnaireResultQuestionResultModel>();

            // Get the relevant list of Question Option Groups
            var questionOptionGroupIds = questions?
                .Where(q => q.QuestionOptionGroupId != null)
                .Select(q => q.QuestionOptionGroupId!)
                .Distinct()
                .ToList();

            var questionOptionGroups = new List<QuestionOptionGroupModel>();

            // Option groups are fetched in one unpaged query, and only when at least one visible
            // question references a group.
            if (questionOptionGroupIds != null && questionOptionGroupIds.Any())
            {
                questionOptionGroups = (await questionOptionGroupQueryHandler.HandleAsync(new Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries.QuestionOptionGroupGetAllQuery
                {
                    Ids = questionOptionGroupIds,
                    Paged = false
                }, cancellationToken).ConfigureAwait(false)).Items!.ToList();
            }

            var questionOptionGroupDictionary = questionOptionGroups.ToDictionary(q => q.Id);

            // Each visible question is checked: an unanswered one fails only when its
            // questionnaire entry is marked Required and is otherwise skipped; an answered one is
            // checked for blank text and then passed to QuestionResultValidator. The Required flag
            // comes from the questionnaire entry, not from the question model.
            if (questions != null)
            {
                // Iterate over each question
                foreach (var question in questions)
                {
                    // Check to see if there is a matching entry in the question result
                    if (!questionResultDictionary.ContainsKey(question.Id))
                    {
                        // Check to see if this question is required
                        if (questionnaireQuestionDictionary[question.Id].Required)
                            throw new InvalidOperationException("Question Result for question " + question.Id + " is required.");

                        // Nothing further needs done
                        continue;
                    }

                    var questionResult = questionResultDictionary[question.Id];

                    if (String.IsNullOrEmpty(questionResult.Result))
                        throw new InvalidOperationException("Question Result for question " + question.Id + " with the name of " + question.Name + " cannot be blank");

                    QuestionOptionGroupModel? questionOptionGroup = null;

                    // A question whose group id is not among the fetched groups is validated with
                    // a null group.
                    if (question.QuestionOptionGroupId != null && questionOptionGroupDictionary.ContainsKey(question.QuestionOptionGroupId))
                        questionOptionGroup = questionOptionGroupDictionary[question.QuestionOptionGroupId];

                    QuestionResultValidator.ValidateQuestionResult(questionResult.Result, question, questionOptionGroup!);
                }
            }
        }

        /// <summary>
        /// Example: ids a, b, a give 2 distinct against 3 entries and throw; null or empty input
        /// passes.
        /// </summary>
        private void ValidateUniqueQuestionIds(IEnumerable<QuestionnaireResultQuestionResultModel>? questionResults)
        {
            if (questionResults == null || !questionResults.Any())
                return;

            if (questionResults.Select(q => q.Id).Distinct().Count() != questionResults.Count())
                throw new InvalidOperationException("QuestionResults does not contain a unique list ids");
        }

        /// <summary>
        /// Returns null only when no ids are given; otherwise a list, possibly empty, of every
        /// question found across all batches and pages.
        /// </summary>
        private async Task<IEnumerable<QuestionModel>?> GetQuestionsAsync(IEnumerable<string>? questionIds, CancellationToken cancellationToken = default)
        {
            if (questionIds == null || !questionIds.Any())
                return null;

            var result = new List<QuestionModel>();

            // Ids are queried in the batches produced by ChunkBy(400), each batch read page by
            // page.
            var chunkedQuestionnaireSections = questionIds.ChunkBy(400);

            foreach (var chunk in chunkedQuestionnaireSections)
            {
                string? continuationToken = null;

                // Follows continuation tokens until the reader returns none, collecting every page
                // of a batch before moving on; each new batch starts with a null token.
                while (true)
                {
                    var resultChunk = await questionReader.HandleAsync(new QuestionGetAllQuery
                    {
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken
                        },
                        Ids = chunk
                    }, cancellationToken).ConfigureAwait(false);

                    if (resultChunk.Items != null && resultChunk.Items.Any())
                        result.AddRange(resultChunk.Items);

                    // Wait until we have got all the results before we return.
                    if (resultChunk.ContinuationToken == null)
                        break;

                    continuationToken = resultChunk.ContinuationToken;
                }
            }

            return result;
        }
    }
}
