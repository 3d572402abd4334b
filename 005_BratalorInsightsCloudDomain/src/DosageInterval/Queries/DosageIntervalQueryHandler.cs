/*
 * Answers dosage interval queries by reading from the dosage interval reader and then replacing
 * each Name with its translation for the requested language. Single reads and paged lists pass
 * straight through. Unpaged lists are gathered by GetAllAsync, which loops over continuation
 * tokens until the reader returns none. Event queries go to the aggregate event reader, and the
 * detailed variant then enriches those events through the account and administrator readers.
 * Translation runs only for a non-empty language other than "en", and it changes the returned
 * models in place.
 */
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Queries
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Common;
    using Infrastructure;
    using TextTranslation.Queries;
    using Language.Queries;
    using EnglishText;
    using TextTranslation.Models;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
    using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
    using Account.Infrastructure;
    using Administrator.Infrastructure;
    using ZettaVision.CloudCore.Domain.Models;

    public class DosageIntervalQueryHandler : IDosageIntervalQueryHandler
    {
        private readonly IDosageIntervalReader dosageIntervalReader;
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;

        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;

        public DosageIntervalQueryHandler(
            IDosageIntervalReader dosageIntervalReader,
            IAggregateEventReader aggregateEventReader,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            IAccountReader accountReader,
            IAdministratorReader administratorReader)
        {
            this.dosageIntervalReader = dosageIntervalReader;
            this.aggregateEventReader = aggregateEventReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
        }

        public async Task<DosageIntervalModel> HandleAsync(DosageIntervalGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var response = await this.dosageIntervalReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return await this.ApplyTranslationsAsync(response, query.Language, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<DosageIntervalModel>> HandleAsync(DosageIntervalGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // With Paged set, the reader's single page and its continuation token are returned as
            // they are; otherwise every page is fetched and the token is cleared.
            if (query.Paged)
            {
                var result = await this.dosageIntervalReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                return await this.ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
            }

            var all = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);
            // A null list from GetAllAsync becomes an empty list, so the translation step finds no
            // items and returns early.
            var allPagedResult = new PagedResult<DosageIntervalModel>
            {
                ContinuationToken = null,
                Items = all ?? new List<DosageIntervalModel>()
            };

            return await this.ApplyTranslationsAsync(allPagedResult, query.Language, cancellationToken).ConfigureAwait(false);
        }

        private async Task<IEnumerable<DosageIntervalModel>> GetAllAsync(DosageIntervalGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var result = new List<DosageIntervalModel>();

            IEnumerable<IEnumerable<string>> idsChunks;
            // Only id lists longer than 200 are de-duplicated and split with ChunkBy(200). A list
            // of 450 ids is sent in several reader calls, while 150 ids, or a null list, travel as
            // a single chunk.
            if (query.Ids != null && query.Ids.Count() > 200)
            {
                idsChunks = query.Ids.Distinct().ChunkBy(200);
            }
            else
            {
                idsChunks = new List<IEnumerable<string>> { query.Ids };
            }

            foreach (var chunk in idsChunks)
            {
                // Each chunk starts from a null token, so its paging begins at the first page.
                string continuationToken = null;
                do
                {
                    // The inner query is built with Paged set to true and copies only Ids,
                    // Archived, Name and ModifiedOnOrAfter from the caller's query. Language is
                    // not passed here; HandleAsync applies translation afterwards.
                    var all = await this.dosageIntervalReader.HandleAsync(new DosageIntervalGetAllQuery
                    {
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken
                        },
                        Ids = chunk,
                        Archived = query.Archived,
                        Name = query.Name,
                        ModifiedOnOrAfter = query.ModifiedOnOrAfter,
                        Paged = true
                    }, cancellationToken).ConfigureAwait(false);

                    if (all.Items != null && all.Items.Any())
                    {
                        result.AddRange(all.Items);
                    }

                    // A null token from the reader marks the last page and ends this chunk;
                    // otherwise the token feeds the next request.
                    if (all.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = all.ContinuationToken;
                } while (true);
            }

            return result;
        }

        public async Task<PagedResult<AggregateEventModel>> HandleAsync(DosageIntervalGetAllEventsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The aggregate event reader receives a callback that loads the interval by Id,
            // together with the query, the ordering flag and the page parameters.
            return await this.aggregateEventReader.GetAllAsync(() =>
                this.dosageIntervalReader.HandleAsync(new DosageIntervalGetByIdQuery()
                {
                    Id = query.Id
                }, cancellationToken),
                query,
                query.OrderReversed,
                query.PageParameters,
                cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(
            DosageIntervalGetAllEventsWithDetailsQuery query,
            CancellationToken cancellationToken = default)
        {
            // Events are first fetched through the plain events handler, so paging and ordering
            // match it. They are then passed to GetAllWithDetailsAsync with the account and
            // administrator readers.
            var result = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(
                this.accountReader,
                this.administratorReader,
                result,
                cancellationToken).ConfigureAwait(false);
        }

        private async Task<DosageIntervalModel> ApplyTranslationsAsync(
            DosageIntervalModel dosageInterval, 
            string language, 
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null model, an empty or missing language, or "en" returns the model untouched
            // without making any calls.
            if (dosageInterval == null || 
                string.IsNullOrEmpty(language) ||
                language == "en")
            {
                return dosageInterval;
            }

            // The language is looked up by Id before translating, but the result is not kept.
            await this.languageQueryHandler.HandleAsync(new Language.Queries.LanguageGetByIdQuery()
            {
                Id = language
            }, cancellationToken).ConfigureAwait(false);

            // The translation key comes from EnglishTextIdCalculator for this interval. If no
            // translation is found, the stored Name stays in place.
            var nameKey = EnglishTextIdCalculator.GetDosageIntervalNameId(dosageInterval);

            var requests = new List<string> { nameKey };

            var translations = 
                await this.GetTranslationsAsync(requests, language, cancellationToken).ConfigureAwait(false);

            // ToDictionary throws if two translations share an Id.
            var dict = translations.ToDictionary(t => t.Id, t => t.Text);

            if (dict.ContainsKey(nameKey))
            {
                dosageInterval.Name = dict[nameKey];
            }

            return dosageInterval;
        }

        private async Task<PagedResult<DosageIntervalModel>> ApplyTranslationsAsync(
            PagedResult<DosageIntervalModel> dosageIntervalPagedResult, 
            string language, 
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // This is the same shortcut as in the single-model overload, except that an empty
            // Items list also returns the page unchanged.
            if (dosageIntervalPagedResult.Items == null ||
                !dosageIntervalPagedResult.Items.Any() ||
                string.IsNullOrEmpty(language) ||
                language == "en")
            {
                return dosageIntervalPagedResult;
            }

            await this.languageQueryHandler.HandleAsync(new Language.Queries.LanguageGetByIdQuery()
            {
                Id = language
            }, cancellationToken).ConfigureAwait(false);

            // Keys are gathered for every item first, so all translations come back in one unpaged
            // request rather than one call per interval.
            var requests = new List<string>();
            foreach (var dosageInterval in dosageIntervalPagedResult.Items)
            {
                requests.Add(EnglishTextIdCalculator.GetDosageIntervalNameId(dosageInterval));
            }

            var translations = 
                await this.GetTranslationsAsync(requests, language, cancellationToken).ConfigureAwait(false);

            var dict = translations.ToDictionary(t => t.Id, t => t.Text);

            foreach (var dosageInterval in dosageIntervalPagedResult.Items)
            {
                // The key is recomputed before this item's Name changes, so it matches the key
                // requested above. Items without a translation keep their Name.
                var key = EnglishTextIdCalculator.GetDosageIntervalNameId(dosageInterval);
                if (dict.ContainsKey(key))
                {
                    dosageInterval.Name = dict[key];
                }
            }

            return dosageIntervalPagedResult;
        }

        private async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Sends every key in one query with Paged set to false and returns only the result's
            // Items.
            return (await this.textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery()
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false)).Items;
        }
    }
}
