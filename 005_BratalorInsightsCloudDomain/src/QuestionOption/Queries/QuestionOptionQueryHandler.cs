/*
 * Serves question option reads: lookup by id, listing, and the event history of one option. Single
 * and listed results come from the reader and then pass through ApplyTranslationsAsync, which for
 * any language other than empty or "en" replaces each option's Name with a stored translation
 * keyed by an id that EnglishTextIdCalculator derives from the option. Listing either returns one
 * reader page or, when paging is off, walks every page of every id chunk and wraps all items in a
 * result with no continuation token. Event queries hand off to the aggregate event reader, and the
 * detailed variant feeds those events to the account reader together with the administrator
 * reader.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Queries
{
    /// <summary>
    /// Handler for QuestionOption queries
    /// </summary>
    public class QuestionOptionQueryHandler : IQuestionOptionQueryHandler
    {
        /// <summary>
        /// Source of question option models for every query here, including the by-id load used for
        /// events.
        /// </summary>
        private readonly IQuestionOptionReader questionOptionReader;
        private readonly IAggregateEventReader aggregateEventReader;
        /// <summary>
        /// Reads translated texts; used only through GetTranslationsAsync.
        /// </summary>
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        /// <summary>
        /// Used only for the language lookup that precedes translation.
        /// </summary>
        private readonly ILanguageQueryHandler languageQueryHandler;
        /// <summary>
        /// This and the administrator reader are used only to add details to event pages.
        /// </summary>
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;

        public QuestionOptionQueryHandler(
            IQuestionOptionReader questionOptionReader,
            IAggregateEventReader aggregateEventReader,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            IAccountReader accountReader,
            IAdministratorReader administratorReader)
        {
            this.questionOptionReader = questionOptionReader;
            this.aggregateEventReader = aggregateEventReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
        }

        /// <summary>
        /// Get question option by id
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        public async Task<QuestionOptionModel> HandleAsync(QuestionOptionGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var model = await this.questionOptionReader.HandleAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            // A null model passes through untranslated, since ApplyTranslationsAsync returns null
            // unchanged.
            return await this.ApplyTranslationsAsync(model, query.Language, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Get all question options
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        public async Task<PagedResult<QuestionOptionModel>> HandleAsync(QuestionOptionGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Paged queries go to the reader once and return a single page, with whatever
            // continuation token the reader gives.
            if (query.Paged)
            {
                var result = await this.questionOptionReader.HandleAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                return await this.ApplyTranslationsAsync(result, query.Language, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);
            }

            // Unpaged queries collect every matching item first; the wrapper below sets a null
            // continuation token so callers get one complete list.
            var items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            var pagedResult = new PagedResult<QuestionOptionModel>
            {
                ContinuationToken = null,
                Items = items ?? new List<QuestionOptionModel>(),
            };

            // Translation runs once over the whole collected list, so all items' keys go to the
            // translation handler in a single query.
            return await this.ApplyTranslationsAsync(pagedResult, query.Language, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Returns a flat list of every item matched by the query's filters, across all chunks and
        /// pages; an empty list, never null, when nothing matches.
        /// </summary>
        private async Task<IEnumerable<QuestionOptionModel>> GetAllAsync(QuestionOptionGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var entries = new List<QuestionOptionModel>();
            // Above 200 ids the list is de-duplicated and split into chunks of 200, so 450 ids
            // give chunks of 200, 200 and 50. At 200 or fewer the ids form one chunk as given,
            // duplicates included, and a null Ids yields one null chunk, so the loop still runs
            // once with no id filter.
            var idChunks = (query.Ids != null && query.Ids.Count() > 200) ? Chunker.ChunkBy(query.Ids.Distinct(), 200) : new List<List<string>> { query.Ids?.ToList() };
            foreach (var chunk in idChunks)
            {
                // Each chunk starts again from its first page.
                var continuationToken = (string)null;
                while (true)
                {
                    // Copies the caller's filters, including ModifiedOnOrAfter, and forces Paged
                    // to true so the reader returns one page per call; only the continuation token
                    // is set in the page parameters.
                    var result = await this.questionOptionReader.HandleAsync(new QuestionOptionGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = continuationToken }, Ids = chunk, Archived = query.Archived, Name = query.Name, ModifiedOnOrAfter = query.ModifiedOnOrAfter, Paged = true }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                    if (result.Items != null && result.Items.Any())
                    {
                        entries.AddRange(result.Items);
                    }

                    // A null token marks the last page of this chunk; otherwise the next request
                    // continues from the token just returned.
                    if (result.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = result.ContinuationToken;
                }
            }

            return entries;
        }

        /// <summary>
        /// Get question option events
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(QuestionOptionGetAllEventsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The by-id load is passed as a delegate rather than awaited here, so the event reader
            // decides when to call it; the query, its order flag and its page parameters go
            // through unchanged.
            return await this.aggregateEventReader
                .GetAllAsync(
                    () => this.questionOptionReader.HandleAsync(
                        new QuestionOptionGetByIdQuery
                        {
                            Id = query.Id
                        },
                        cancellationToken),
                    query,
                    query.OrderReversed,
                    query.PageParameters,
                    cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Get question option events
        /// </summary>
        /// <param name="query">The query</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(QuestionOptionGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Reuses the plain events handler, so details are added to exactly the page it
            // returns.
            var events = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            return await this.accountReader.GetAllWithDetailsAsync(this.administratorReader, events, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Returns the model untouched when it is null or the language is empty or "en"; otherwise
        /// at most Name changes, and only when a translation exists for its key, so a missing
        /// translation keeps the English name.
        /// </summary>
        private async Task<QuestionOptionModel> ApplyTranslationsAsync(QuestionOptionModel questionOption, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (questionOption == null || string.IsNullOrEmpty(language) || language == "en")
            {
                return questionOption;
            }

            // The returned value is not used; this step affects the result only through the call
            // itself, for example if it throws.
            await this.languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            var nameKey = EnglishTextIdCalculator.GetQuestionOptionNameId(questionOption);

            var ids = new List<string>
            {
                nameKey
            };

            // ToDictionary needs the returned translation ids to be unique; a repeated id would
            // throw.
            var textTranslations = (await this.GetTranslationsAsync(ids, language, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false))
                .ToDictionary(t => t.Id, t => t.Text);

            if (textTranslations.ContainsKey(nameKey))
            {
                questionOption.Name = textTranslations[nameKey];
            }

            return questionOption;
        }

        /// <summary>
        /// Same rules as the single-model overload, applied to every item in place, plus an early
        /// return for a null or empty item list; the same page object comes back with some names
        /// replaced.
        /// </summary>
        private async Task<PagedResult<QuestionOptionModel>> ApplyTranslationsAsync(PagedResult<QuestionOptionModel> questionOptionPagedResult, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (questionOptionPagedResult.Items == null || !questionOptionPagedResult.Items.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return questionOptionPagedResult;
            }

            await this.languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            var ids = new List<string>();
            foreach (var questionOption in questionOptionPagedResult.Items)
            {
                // Keys are gathered first so all translations are fetched in one call rather than
                // one call per item.
                ids.Add(EnglishTextIdCalculator.GetQuestionOptionNameId(questionOption));
            }

            var textTranslations = (await this.GetTranslationsAsync(ids, language, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false))
                .ToDictionary(t => t.Id, t => t.Text);

            foreach (var questionOption in questionOptionPagedResult.Items)
            {
                // Recomputed per item; it gives the same key that was added to the ids list above.
                var nameKey = EnglishTextIdCalculator.GetQuestionOptionNameId(questionOption);
                if (textTranslations.ContainsKey(nameKey))
                {
                    questionOption.Name = textTranslations[nameKey];
                }
            }

            return questionOptionPagedResult;
        }

        private async Task<IEnumerable<TextTranslation.Models.TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Asks for the translations of all given ids in one unpaged query; only the items of
            // the response are used.
            var response = await this.textTranslationQueryHandler.HandleAsync(
                new TextTranslation.Queries.TextTranslationGetAllQuery
                {
                    Language = language,
                    Ids = translationIds,
                    Paged = false
                }, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            return response.Items;
        }
    }
}
