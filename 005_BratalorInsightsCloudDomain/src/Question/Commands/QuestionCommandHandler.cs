/*
 * Carries out the question commands, with one HandleAsync overload per request type. Create and
 * add check the option group, build a new QuestionAggregate and insert it through the repository.
 * Change loads the stored aggregate, applies the request to it and updates it. The two result
 * overloads never touch the question aggregate: they check the question id and result, then
 * forward the ids to the contraindication or article-question-result handler. Each overload first
 * rejects a null request with ArgumentNullException, and every await uses ConfigureAwait(false).
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Question.Aggregate;
using Bratalor.Insights.Cloud.Domain.Question.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands;
using Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands
{
    public class QuestionCommandHandler : IQuestionCommandHandler
    {
        private readonly IQuestionRepository questionRepository;
        private readonly IQuestionReader questionReader;
        private readonly IContraindicationReader contraindicationReader;
        /// <summary>
        /// Used by ValidateQuestionOptionGroupAsync to look up the group named in a create or add
        /// request.
        /// </summary>
        private readonly IQuestionOptionGroupReader questionOptionGroupReader;
        private readonly IContraindicationCommandHandler contraindicationCommandHandler;
        private readonly IArticleQuestionResultCommandHandler articleQuestionResultCommandHandler;

        public QuestionCommandHandler(
            IQuestionRepository questionRepository,
            IQuestionReader questionReader,
            IContraindicationReader contraindicationReader,
            IQuestionOptionGroupReader questionOptionGroupReader,
            IContraindicationCommandHandler contraindicationCommandHandler,
            IArticleQuestionResultCommandHandler articleQuestionResultCommandHandler)
        {
            this.questionRepository = questionRepository;
            this.questionReader = questionReader;
            this.contraindicationReader = contraindicationReader;
            this.questionOptionGroupReader = questionOptionGroupReader;
            this.contraindicationCommandHandler = contraindicationCommandHandler;
            this.articleQuestionResultCommandHandler = articleQuestionResultCommandHandler;
        }

        public async Task<QuestionModel> HandleAsync(
            QuestionCommand<QuestionChangeRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // A change must carry an ETag, unlike create and add; the identifier, ETag included,
            // is what LoadAsync receives.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(QuestionIdentifier.ETag));

            var aggregateWithMetadata = await questionRepository
                .LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Apply replaces Name, client restrictions and Archived on the loaded aggregate in
            // memory. UpdateAsync then receives the same wrapper together with the request and the
            // user id.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await questionRepository
                .UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task HandleAsync(
            QuestionCommand<QuestionChangeResultContraindicationWithheldItemIdsRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Only the question id and the result are checked here; WithheldItemIds is passed on
            // as given, null included.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(QuestionIdentifier.Id));
            RequiredStringValidator.Validate(command.Request.Result, nameof(command.Request.Result));

            // The contraindication command is built with a new, empty ContraindicationIdentifier.
            // The question id and result travel inside the request instead, along with the same
            // user id.
            await contraindicationCommandHandler
                .HandleAsync(
                    new ContraindicationCommand<ContraindicationChangeContraindicationItemsRequest>(
                        new ContraindicationIdentifier(),
                        new ContraindicationChangeContraindicationItemsRequest()
                        {
                            WithheldItemIds = command.Request.WithheldItemIds,
                            QuestionId = command.Identifier.Id,
                            Result = command.Request.Result,
                        },
                        command.CreatedByUserId),
                    cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<QuestionModel> HandleAsync(
            QuestionCommand<QuestionCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The group check and lookup run before an id is issued, so a rejected request leaves
            // the identifier untouched.
            await ValidateQuestionOptionGroupAsync(command.Request.QuestionOptionGroupId, command.Request.Type, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Any id the caller put on the identifier is replaced with a new one from GuidId, and
            // the aggregate takes this changed identifier.
            command.Identifier.Id = GuidId.GetNewId();

            // The constructor repeats the type and group check, without the lookup.
            var aggregate = new QuestionAggregate(command.Identifier, command.Request);

            return await questionRepository
                .InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<QuestionModel> HandleAsync(
            QuestionCommand<QuestionAddRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            await ValidateQuestionOptionGroupAsync(command.Request.QuestionOptionGroupId, command.Request.Type, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Unlike create, the caller's identifier is kept as is, so the question is inserted
            // under the id the command already carries. The aggregate's Id setter still passes
            // that id through RequiredStringValidator.
            var aggregate = new QuestionAggregate(command.Identifier, command.Request);

            return await questionRepository
                .InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task HandleAsync(
            QuestionCommand<QuestionResultChangeArticleQuestionResultArticleIdsRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.Id, nameof(QuestionIdentifier.Id));
            RequiredStringValidator.Validate(command.Request.Result, nameof(command.Request.Result));

            // This mirrors the contraindication overload: a fresh, empty
            // ArticleQuestionResultIdentifier, with the article ids, question id and result
            // carried in the request.
            await articleQuestionResultCommandHandler
                .HandleAsync(
                    new ArticleQuestionResultCommand<ArticleQuestionResultChangeArticleIdsRequest>(
                        new ArticleQuestionResultIdentifier(),
                        new ArticleQuestionResultChangeArticleIdsRequest()
                        {
                            ArticleIds = command.Request.ArticleIds,
                            QuestionId = command.Identifier.Id,
                            Result = command.Request.Result,
                        },
                        command.CreatedByUserId),
                    cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Applies the same type rule as the aggregate: None or Text must have a null group id, so
        /// for example Text with "g1" throws InvalidOperationException. For every other type the id
        /// goes through RequiredStringValidator and is then queried by id through
        /// questionOptionGroupReader. The query's result is not kept here.
        /// </summary>
        private async Task ValidateQuestionOptionGroupAsync(string questionOptionGroupId, QuestionTypeEnum type, CancellationToken cancellationToken = default)
        {
            if (type == QuestionTypeEnum.None || type == QuestionTypeEnum.Text)
            {
                if (questionOptionGroupId != null)
                {
                    throw new InvalidOperationException($"Question type {type} does not use QuestionOptionGroup");
                }

                return;
            }

            RequiredStringValidator.Validate(questionOptionGroupId, nameof(questionOptionGroupId));

            await questionOptionGroupReader.HandleAsync(
                new QuestionOptionGroupGetByIdQuery() { Id = questionOptionGroupId },
                cancellationToken
            ).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
