/*
 * Answers read-side queries about questions: single questions, filtered lists, questions with
 * their option groups and options, the contraindication items and articles tied to an answer, and
 * event histories. Lists come from the question reader in one of two ways. One follows
 * continuation tokens over id chunks of at most 400. The other, when filtering by questionnaire,
 * first gathers question ids from each questionnaire's sections. Translation runs as the last
 * step: for any language other than English, each returned question's Name is replaced by the text
 * stored under its computed text id. Detail queries build on the basic ones, loading the questions
 * first, then their option groups, then the options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Question.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    /// <summary>
    /// Query handler that composes injected readers and other query handlers; it holds no state of
    /// its own beyond these dependencies.
    /// </summary>
    public class QuestionQueryHandler : IQuestionQueryHandler
    {
        /// <summary>
        /// Source of stored questions, used for single lookups and for every page of the list
        /// queries.
        /// </summary>
        private readonly IQuestionReader questionReader;
        private readonly IAggregateEventReader aggregateEventReader;
        /// <summary>
        /// Used only when a paged list is filtered by questionnaire, to read each questionnaire's
        /// sections and their question ids.
        /// </summary>
        private readonly IQuestionnaireReader questionnaireReader;
        private readonly IContraindicationQueryHandler contraindicationQueryHandler;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        /// <summary>
        /// Used for the single-question details path, while the multi-question details path goes
        /// through questionOptionGroupQueryHandler instead.
        /// </summary>
        private readonly IQuestionOptionGroupReader questionOptionGroupReader;
        private readonly IQuestionOptionQueryHandler questionOptionQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly IArticleQuestionResultQueryHandler articleQuestionResultQueryHandler;
        private readonly IQuestionOptionGroupQueryHandler questionOptionGroupQueryHandler;


        /// <summary>
        /// Only stores each dependency; nothing is called during construction.
        /// </summary>
        public QuestionQueryHandler(
            IQuestionReader questionReader,
            IAggregateEventReader aggregateEventReader,
            IQuestionnaireReader questionnaireReader,
            IContraindicationQueryHandler contraindicationQueryHandler,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            IQuestionOptionGroupReader questionOptionGroupReader,
            IQuestionOptionQueryHandler questionOptionQueryHandler,
            IAccountReader accountReader,
            IAdministratorReader administratorReader,
            IArticleQuestionResultQueryHandler articleQuestionResultQueryHandler,
            IQuestionOptionGroupQueryHandler questionOptionGroupQueryHandler)
        {
            this.questionnaireReader = questionnaireReader;
            this.contraindicationQueryHandler = contraindicationQueryHandler;
            this.questionReader = questionReader;
            this.aggregateEventReader = aggregateEventReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.questionOptionGroupReader = questionOptionGroupReader;
            this.questionOptionQueryHandler = questionOptionQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.articleQuestionResultQueryHandler = articleQuestionResultQueryHandler;
            this.questionOptionGroupQueryHandler = questionOptionGroupQueryHandler;
        }

        public async Task<QuestionModel> HandleAsync(QuestionGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Rejects a missing id before any reader is called.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // The result may be null, which ApplyTranslationsAsync passes back unchanged.
            var question = await questionReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // Returns the question with Name translated when the language is set and not "en".
            return await ApplyTranslationsAsync(question, query.Language, cancellationToken).ConfigureAwait(false);
        }

        public async Task<QuestionWithDetailsModel> HandleAsync(
            QuestionGetByIdWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // Reuses the single-question handler, so the question's Name is already translated for
            // query.Language.
            var model = new QuestionWithDetailsModel
            {
                Question = await HandleAsync(new QuestionGetByIdQuery()
                {
                    Id = query.Id,
                    Language = query.Language,
                }, cancellationToken).ConfigureAwait(false)
            };

            // If the question was not found, or has no option group, the group and options stay
            // unset.
            if (model.Question?.QuestionOptionGroupId != null)
            {
                model.QuestionOptionGroup = await this.questionOptionGroupReader
                    .HandleAsync(new Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries.QuestionOptionGroupGetByIdQuery()
                    {
                        Id = model.Question.QuestionOptionGroupId
                    }, cancellationToken).ConfigureAwait(false);
            }

            // Options are loaded only when a group was found and lists option ids; all of them
            // come in one unpaged request in the requested language.
            if (model.QuestionOptionGroup?.QuestionOptionIds != null)
            {
                model.QuestionOptions = (await questionOptionQueryHandler
                .HandleAsync(new Bratalor.Insights.Cloud.Domain.QuestionOption.Queries.QuestionOptionGetAllQuery()
                {
                    Paged = false,
                    Ids = model.QuestionOptionGroup.QuestionOptionIds,
                    Language = query.Language
                }, cancellationToken).ConfigureAwait(false)).Items;
            }

            return model;
        }

        /// <summary>
        /// Three paths. Paged with questionnaire ids collects the questions of those questionnaires
        /// and filters them in memory. Paged without them passes the query straight to the reader.
        /// Unpaged reads every page through GetAllAsync.
        /// </summary>
        public async Task<PagedResult<QuestionModel>> HandleAsync(QuestionGetAllQuery query, CancellationToken cancellationToken = default)
        {
            if (query.Paged)
            {
                // The questionnaire filter replaces the reader's own filtering, so an Ids filter
                // given alongside it is refused.
                if (query.QuestionnaireIds != null && query.QuestionnaireIds.Any())
                {
                    if (query.Ids != null && query.Ids.Any())
                    {
                        throw new InvalidOperationException("Cannot use QuestionaireIds filter with other filters");
                    }

                    // Collects question ids across all listed questionnaires. One id can appear
                    // several times here; the without-paging handler removes duplicates.
                    var strings = new List<string>();
                    foreach (var questionnaireId in query.QuestionnaireIds)
                    {
                        var questionnaire = await questionnaireReader
                            .HandleAsync(new Questionnaire.Queries.QuestionnaireGetByIdQuery() { Id = questionnaireId }, cancellationToken).ConfigureAwait(false);

                        // Questionnaires that are missing, have no sections, or have sections
                        // without questions add nothing.
                        var questionIds = (questionnaire?.Sections?.Where(s => s.Questions != null).SelectMany(s => s.Questions.Select(q => q.Id)))?.ToList();
                        if (questionIds != null && questionIds.Any())
                        {
                            strings.AddRange(questionIds);
                        }
                    }

                    var questionsGetAllWithoutPagingQuery = new QuestionGetAllWithoutPagingQuery() { Ids = strings };
                    // That handler returns null when no ids were gathered or no questions were
                    // found; questions then stays null.
                    var questions = (await HandleAsync(questionsGetAllWithoutPagingQuery, cancellationToken).ConfigureAwait(false))?.ToList();

                    if (questions != null && questions.Any())
                    {
                        // Archived and SearchText are applied here in memory, since the reader
                        // only received ids. The search is a case-insensitive substring match on
                        // Name, and questions with a null Name are dropped.
                        if (query.Archived != null)
                        {
                            questions = questions.Where(x => x.Archived == query.Archived.Value).ToList();
                        }
                        // The search matches the English Name, because translation is applied only
                        // afterwards, when the result is returned.
                        if (!string.IsNullOrEmpty(query.SearchText))
                        {
                            questions = questions.Where(x => x.Name != null && x.Name.ToLowerInvariant().Contains(query.SearchText.ToLowerInvariant())).ToList();
                        }
                    }

                    // Every matching question is returned in this single page, and the null token
                    // tells the caller there is no further page.
                    var pagedList = new PagedResult<QuestionModel>()
                    {
                        ContinuationToken = null,
                        Items = questions,
                    };

                    return await ApplyTranslationsAsync(pagedList, query.Language, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    var questions = await this.questionReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    return await ApplyTranslationsAsync(questions, query.Language, cancellationToken).ConfigureAwait(false);
                }
            }
            else
            {
                // The questionnaire filter is supported only on the paged path.
                if (query.QuestionnaireIds != null && query.QuestionnaireIds.Any())
                {
                    throw new InvalidOperationException("Cannot use QuestionaireIds filter with paged = false");
                }

                var questions = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);
                var response = new PagedResult<QuestionModel>()
                {
                    ContinuationToken = null,
                    Items = questions ?? new List<QuestionModel>(),
                };

                return await ApplyTranslationsAsync(response, query.Language, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads every page for the query by reusing the caller's query object. Paged,
        /// PageParameters and Ids are overwritten, so after it returns query.Ids holds the last
        /// chunk processed.
        /// </summary>
        private async Task<IEnumerable<QuestionModel>> GetAllAsync(QuestionGetAllQuery query, CancellationToken cancellationToken)
        {
            query.Paged = true;
            var returnValue = new List<QuestionModel>();

            // With no ids, a single null batch makes one pass with Ids null. Otherwise the ids are
            // split into groups of 400, for example 900 ids give groups of 400, 400 and 100.
            var batches = query.Ids == null || !query.Ids.Any() ?
                new List<IEnumerable<string>>() { null } :
                Chunker.ChunkBy(query.Ids, 400);

            foreach (var idChunk in batches)
            {
                // Each chunk starts from the first page, with a null token.
                var continueToken = (string)null;
                do
                {
                    // Requests up to 1000 items per page and passes on the token from the previous
                    // page of the same chunk.
                    query.PageParameters = new PageParametersModel() { ContinuationToken = continueToken, MaxItemCount = 1000 };
                    query.Ids = idChunk;

                    var apaged = await this.questionReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    if (apaged.Items != null && apaged.Items.Any())
                    {
                        returnValue.AddRange(apaged.Items);
                    }

                    // The loop ends when the reader returns no continuation token for this chunk.
                    continueToken = apaged.ContinuationToken;
                } while (continueToken != null);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns null, not an empty sequence, when no ids are given or none of them match a
        /// question.
        /// </summary>
        public async Task<IEnumerable<QuestionModel>> HandleAsync(QuestionGetAllWithoutPagingQuery query, CancellationToken cancellationToken = default)
        {
            var ids = query.Ids;
            if (ids == null || !ids.Any())
            {
                return null;
            }

            // Duplicate ids are removed first, so a question is fetched and returned only once.
            ids = ids.Distinct().ToList();

            var returnValue = new List<QuestionModel>();
            // Chunks of 400 bound the number of ids sent in each reader query.
            var idChunks = ChunkBy(ids, 400);

            foreach (var questionIdChunk in idChunks)
            {
                var questions = await this.GetQuestionsWithLimitAsync(questionIdChunk, cancellationToken).ConfigureAwait(false);

                if (questions != null && questions.Any())
                {
                    returnValue.AddRange(questions);
                }
            }

            if (returnValue == null || !returnValue.Any())
            {
                return null;
            }

            return returnValue;
        }

        public async Task<IEnumerable<ContraindicationItemModel>> HandleAsync(
            QuestionGetContraindicationWithheldItemsQuery query,
            CancellationToken cancellationToken = default)
        {
            // Both the question id and the result are required before the contraindication handler
            // is called.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.Result, nameof(query.Result));

            // Paged false asks that handler for all items matching this question and result at
            // once.
            var contraindications = await this.contraindicationQueryHandler
                .HandleAsync(new Contraindication.Queries.ContraindicationGetItemsQuery()
                {
                    QuestionId = query.Id,
                    Result = query.Result,
                    Paged = false,
                }, cancellationToken).ConfigureAwait(false);

            return contraindications.Items;
        }

        /// <summary>
        /// Groups items by position divided by chunkSize, keeping their order. With chunkSize 400,
        /// items 0 to 399 form the first list and item 400 starts the second. An empty source gives
        /// no chunks.
        /// </summary>
        private static IEnumerable<IEnumerable<T>> ChunkBy<T>(IEnumerable<T> source, int chunkSize)
        {
            return source.Select((x, i) => new
            {
                Index = i,
                Value = x
            })
            .GroupBy(x => x.Index / chunkSize)
            .Select(x => x.Select(v => v.Value).ToList())
            .ToList();
        }

        /// <summary>
        /// Fetches all questions for one id chunk. It makes a first request without page
        /// parameters, then repeats the request with each continuation token the reader returns
        /// until none is left.
        /// </summary>
        private async Task<IEnumerable<QuestionModel>> GetQuestionsWithLimitAsync(
            IEnumerable<string> questionIds,
            CancellationToken cancellationToken = default)
        {
            var returnValue = new List<QuestionModel>();
            var query = new QuestionGetAllQuery
            {
                Ids = questionIds,
            };
            var remainingQuestions = await questionReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            if (remainingQuestions.Items != null && remainingQuestions.Items.Any())
            {
                returnValue.AddRange(remainingQuestions.Items);
            }

            while (remainingQuestions.ContinuationToken != null)
            {
                // A new query is built for each page, carrying the same ids and only the token;
                // the page size is left to the reader.
                query = new QuestionGetAllQuery
                {
                    Ids = questionIds,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = remainingQuestions.ContinuationToken,
                    },
                };
                remainingQuestions = await questionReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                if (remainingQuestions.Items != null && remainingQuestions.Items.Any())
                {
                    returnValue.AddRange(remainingQuestions.Items);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Passes the aggregate event reader a delegate that loads this question by id, along with
        /// the query, the ordering flag and the paging parameters.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(
            QuestionGetAllEventsQuery query,
            CancellationToken cancellationToken = default)
        {
            return await aggregateEventReader
                .GetAllAsync(() =>
                {
                    // The delegate uses the reader directly, so the question seen by the event
                    // reader is not translated.
                    return questionReader.HandleAsync(new QuestionGetByIdQuery()
                    {
                        Id = query.Id
                    }, cancellationToken);
                }, query, query.OrderReversed, query.PageParameters, cancellationToken)
               .ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(
            QuestionGetAllEventsWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            // Loads the events through the plain event query handled above, then has the account
            // reader add details to them with the administrator reader's help.
            var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await accountReader.GetAllWithDetailsAsync(administratorReader, events, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Translates a single question's Name in place. Null questions, and an empty, null or "en"
        /// language, are returned untouched.
        /// </summary>
        private async Task<QuestionModel> ApplyTranslationsAsync(QuestionModel question, string language, CancellationToken cancellationToken = default)
        {
            if (question == null || string.IsNullOrEmpty(language) || language == "en")
            {
                return question;
            }

            await languageQueryHandler
                .HandleAsync(new Language.Queries.LanguageGetByIdQuery() { Id = language }, cancellationToken)
                .ConfigureAwait(false);

            // Translations are keyed by a text id computed from the question, and the same key is
            // used to look the text up below.
            var nameKey = EnglishTextIdCalculator.GetQuestionNameId(question);
            var translationIds = new List<string>() { nameKey };

            // If no translation exists for the key, the dictionary lacks it and the English Name
            // is kept.
            var translations = (await this.GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false))
                .ToDictionary(t => t.Id, t => t.Text);

            if (translations.ContainsKey(nameKey))
            {
                question.Name = translations[nameKey];
            }

            return question;
        }

        /// <summary>
        /// Translates the Name of every item in the page in place, with one translation request for
        /// the whole page. Empty pages and English or unset languages are returned as they are.
        /// </summary>
        private async Task<PagedResult<QuestionModel>> ApplyTranslationsAsync(PagedResult<QuestionModel> questionPagedResult, string language, CancellationToken cancellationToken = default)
        {
            if (questionPagedResult.Items == null
                || !questionPagedResult.Items.Any()
                || string.IsNullOrEmpty(language)
                || language == "en")
            {
                return questionPagedResult;
            }

            await languageQueryHandler
                .HandleAsync(new Language.Queries.LanguageGetByIdQuery() { Id = language }, cancellationToken)
                .ConfigureAwait(false);

            // Gathers the name key of every question so that all translations come from a single
            // unpaged query.
            var translationIds = new List<string>();
            foreach (var question in questionPagedResult.Items)
            {
                translationIds.Add(EnglishTextIdCalculator.GetQuestionNameId(question));
            }

            var translations = (await this.GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false))
                .ToDictionary(t => t.Id, t => t.Text);

            // Keys are recomputed per question; questions without a translation keep their current
            // Name.
            foreach (var question in questionPagedResult.Items)
            {
                var nameKey = EnglishTextIdCalculator.GetQuestionNameId(question);
                if (translations.ContainsKey(nameKey))
                {
                    question.Name = translations[nameKey];
                }
            }

            return questionPagedResult;
        }

        /// <summary>
        /// Asks the text translation handler, unpaged, for the texts with the given ids in one
        /// language.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(
            List<string> translationIds,
            string language,
            CancellationToken cancellationToken = default)
        {
            var query = new TextTranslationGetAllQuery()
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            };
            var translations = await textTranslationQueryHandler
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);

            return translations.Items;
        }

        public async Task<IEnumerable<ArticleBriefModel>> HandleAsync(
            QuestionGetArticleQuestionResultWithArticlesQuery query,
            CancellationToken cancellationToken = default)
        {
            // Both values are required before the article lookup runs.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            RequiredStringValidator.Validate(query.Result, nameof(query.Result));

            // Unpaged lookup of the articles recorded for this question and result.
            var result = await this.articleQuestionResultQueryHandler.HandleAsync(
                new ArticleQuestionResultGetArticlesQuery()
                {
                    QuestionId = query.Id,
                    Result = query.Result,
                    Paged = false
                }, cancellationToken).ConfigureAwait(false);

            return result.Items;
        }

        /// <summary>
        /// Loads several questions together with their option groups and options. Each stage
        /// depends on the previous one, and a stage with nothing to load leaves its part of the
        /// model unset.
        /// </summary>
        public async Task<QuestionsWithDetailsModel> HandleAsync(
            QuestionGetAllWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            var returnModel = new QuestionsWithDetailsModel();


            // With no ids, an empty model is returned and no reader is called.
            if (query.Ids == null || !query.Ids.Any())
            {
                return returnModel;
            }

            var ids = query.Ids;

            // Goes through the unpaged list path, which reads every page and translates the names.
            returnModel.Questions = (await this.HandleAsync(new QuestionGetAllQuery()
            {
                Paged = false,
                Ids = ids,
                Language = query.Language,
            }, cancellationToken).ConfigureAwait(false)).Items;

            if (returnModel.Questions != null)
            {
                // Questions that share a group add its id only once, so each group is fetched
                // once.
                var questionOptionGroupIds = returnModel.Questions
                    .Where(s => s.QuestionOptionGroupId != null)
                    .Select(s => s.QuestionOptionGroupId)
                        .Distinct()
                        .ToList();

                returnModel.QuestionOptionGroups = await this.GetQuestionOptionsGroupsAsync(questionOptionGroupIds, cancellationToken)
                    .ConfigureAwait(false);

                // GetQuestionOptionsGroupsAsync returns null when no question had a group, and
                // options are then skipped.
                if (returnModel.QuestionOptionGroups != null && returnModel.QuestionOptionGroups.Any())
                {
                    // Option ids shared by several groups are collapsed by Distinct before the
                    // options are requested.
                    var questionOptionIds = returnModel.QuestionOptionGroups
                        .Where(s => s.QuestionOptionIds != null)
                            .SelectMany(s => s.QuestionOptionIds)
                                .Distinct()
                                .ToList();

                    // Options are requested in the query's language, which their handler receives.
                    returnModel.QuestionOptions = await this
                        .GetQuestionOptionsAsync(questionOptionIds, query.Language, cancellationToken)
                            .ConfigureAwait(false);
                }
            }

            return returnModel;
        }

        /// <summary>
        /// Returns null for no ids. Otherwise it fetches groups in chunks of 400 ids, following
        /// each chunk's continuation tokens until none remain.
        /// </summary>
        private async Task<IEnumerable<QuestionOptionGroupModel>> GetQuestionOptionsGroupsAsync(
            IEnumerable<string> questionOptionGroupIds,
            CancellationToken cancellationToken = default)
        {
            if (questionOptionGroupIds == null || !questionOptionGroupIds.Any())
            {
                return null;
            }

            var result = new List<QuestionOptionGroupModel>();
            var chunks = Chunker.ChunkBy(questionOptionGroupIds, 400);

            foreach (var chunk in chunks)
            {
                // The token is reset for each chunk, because tokens belong to the query that
                // produced them.
                var continueToken = (string)null;

                do
                {
                    var questionOptionGroups = await questionOptionGroupQueryHandler
                        .HandleAsync(new QuestionOptionGroupGetAllQuery()
                        {
                            PageParameters = new PageParametersModel()
                            {
                                ContinuationToken = continueToken,
                            },
                            Ids = chunk,
                        }, cancellationToken).ConfigureAwait(false);

                    if (questionOptionGroups.Items != null && questionOptionGroups.Items.Any())
                    {
                        result.AddRange(questionOptionGroups.Items);
                    }

                    continueToken = questionOptionGroups.ContinuationToken;
                } while (continueToken != null);
            }

            return result;
        }

        /// <summary>
        /// Fetches all listed options in one unpaged request and returns its items as the handler
        /// gives them.
        /// </summary>
        private async Task<IEnumerable<QuestionOptionModel>> GetQuestionOptionsAsync(
            IEnumerable<string> questionOptionIds,
            string language,
            CancellationToken cancellationToken = default)
        {
            var result = await questionOptionQueryHandler
                .HandleAsync(new QuestionOptionGetAllQuery()
                {
                    Paged = false,
                    Ids = questionOptionIds,
                    Language = language
                }, cancellationToken).ConfigureAwait(false);

            return result.Items;
        }
    }
}
