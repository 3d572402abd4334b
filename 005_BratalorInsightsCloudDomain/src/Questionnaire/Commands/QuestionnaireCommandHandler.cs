/*
 * Handles three questionnaire commands: adding with an id supplied by the caller, creating with a
 * newly generated id, and changing an existing questionnaire. Each path first confirms, through
 * one batched query to IQuestionQueryHandler, that every question id referenced in the request's
 * sections exists. It then builds or loads the QuestionnaireAggregate, which assigns section ids
 * and enforces its own rules. Finally it writes the aggregate through IQuestionnaireRepository and
 * returns the resulting model. Because the question check comes before any repository call, an
 * unknown question stops the command before anything is loaded or written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Aggregate;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Commands
{
    public class QuestionnaireCommandHandler : IQuestionnaireCommandHandler
    {
        private readonly IQuestionnaireRepository questionnaireRepository;
        private readonly IQuestionQueryHandler questionQueryHandler;

        public QuestionnaireCommandHandler(IQuestionnaireRepository questionnaireRepository,
            IQuestionQueryHandler questionQueryHandler)
        {
            this.questionnaireRepository = questionnaireRepository;
            this.questionQueryHandler = questionQueryHandler;
        }

        public async Task<QuestionnaireModel> HandleAsync(
            QuestionnaireCommand<QuestionnaireAddRequest> command,
            CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
                throw new ArgumentNullException("Request");
            // The aggregate's Id setter repeats this check and also requires lowercase letters and
            // digits and at most 100 characters.
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");

            await ValidateSectionsWithQuestionsAsync(command.Request.Sections, cancellationToken).ConfigureAwait(false);

            var aggregate = new QuestionnaireAggregate(command.Identifier, command.Request);

            return await questionnaireRepository
                .InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<QuestionnaireModel> HandleAsync(
            QuestionnaireCommand<QuestionnaireCreateRequest> command,
            CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
                throw new ArgumentNullException("Request");

            await ValidateSectionsWithQuestionsAsync(command.Request.Sections, cancellationToken).ConfigureAwait(false);

            // Overwrites any Id the caller put on the identifier. Whatever GuidId.GetNewId returns
            // must still pass the aggregate's Id rules.
            command.Identifier.Id = GuidId.GetNewId();
            var aggregate = new QuestionnaireAggregate(command.Identifier, command.Request);

            return await questionnaireRepository
                .InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        private async Task ValidateSectionsWithQuestionsAsync(
            IEnumerable<QuestionnaireSectionRequestModel> sections,
            CancellationToken cancellationToken = new CancellationToken())
        {
            if (sections == null || !sections.Any())
                return;

            // Example: sections holding [q1, q2] and [q2, q3] send the query q1, q2, q3 once each.
            // Sections whose Questions is null are skipped rather than failing here, although the
            // aggregate later rejects them.
            var questionIds =
                sections
                    .Where(s => s.Questions != null)
                    .SelectMany(s => s.Questions.Select(q => q.Id))
                    .Distinct().ToList();

            if (questionIds == null || !questionIds.Any())
				return;

            var questions = await questionQueryHandler.HandleAsync(new QuestionGetAllWithoutPagingQuery
            {
                Ids = questionIds
            }, cancellationToken).ConfigureAwait(false);
			// ToDictionary throws if the query returns two questions with the same Id. A null
			// result leaves the dictionary null, which the loop below treats as every question
			// missing.
			var questionDictionary = questions?.ToDictionary(q => q.Id);
			
            foreach (var section in sections)
            {
                var sectionQuestionIds = section.Questions?.Select(q => q.Id);

				if (sectionQuestionIds != null)
				{
					foreach (var questionId in sectionQuestionIds)
					{
						if (questionDictionary == null || !questionDictionary.ContainsKey(questionId))
						{
							throw new ObjectNotFoundException("Question " + questionId + " not found");
						}
					}
				}
			}
        }

        public async Task<QuestionnaireModel> HandleAsync(
            QuestionnaireCommand<QuestionnaireChangeRequest> command,
            CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
                throw new ArgumentNullException("Request");
            // Only the change path requires an ETag on the identifier; add and create do not check
            // it.
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            await ValidateSectionsWithQuestionsAsync(command.Request.Sections, cancellationToken).ConfigureAwait(false);

            var aggregateWithMetadata = await questionnaireRepository
                .LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            // Apply can throw on a missing name, an unknown section id or a section without
            // questions. In that case UpdateAsync is not reached and nothing is written.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await questionnaireRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId,
                    cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
