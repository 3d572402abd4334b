/*
 * Answers dosage type read queries from the reader, then swaps English names for translations in
 * the requested language. Single reads and paged lists go straight to the reader. An unpaged list
 * is built by GetAllAsync, which walks every page of every id chunk; the merged items become one
 * page with no continuation token. Translation looks up the language, computes a text id per item,
 * fetches all translations in one call and replaces the names that match. Event queries go through
 * the aggregate event reader, and the detailed variant adds account and administrator details.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.DosageType.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Queries
{
    public class DosageTypeQueryHandler : IDosageTypeQueryHandler
    {
        private readonly IDosageTypeReader dosageTypeReader;
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        /// <summary>
        /// accountReader and administratorReader are used only to add details to event pages.
        /// </summary>
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;

        public DosageTypeQueryHandler(IDosageTypeReader dosageTypeReader,
            IAggregateEventReader aggregateEventReader,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            IAccountReader accountReader, 
            IAdministratorReader administratorReader)
        {
            this.dosageTypeReader = dosageTypeReader;
            this.aggregateEventReader = aggregateEventReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
        }

        /// <summary>
        /// Translation changes the model the reader returned and returns that same instance; a null
        /// result passes through.
        /// </summary>
        public async Task<DosageTypeModel> HandleAsync(DosageTypeGetByIdQuery query,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var dosageType = await dosageTypeReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return await ApplyTranslationsAsync(dosageType, query.Language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Paged returns only the reader's current page with its token; unpaged returns every match
        /// in one result with a null token, translated as one batch.
        /// </summary>
        public async Task<PagedResult<DosageTypeModel>> HandleAsync(DosageTypeGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (query.Paged)
            {
                var dosageTypePagedResult = await dosageTypeReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                return await ApplyTranslationsAsync(dosageTypePagedResult, query.Language, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var dosageType = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

                // Make it into a paged result
                var dosageTypeResult = new PagedResult<DosageTypeModel>
                {
                    ContinuationToken = null,
                    Items = dosageType ?? new List<DosageTypeModel>()
                };

                return await ApplyTranslationsAsync(dosageTypeResult, query.Language, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Collects every matching dosage type across all chunks and their pages, chunk by chunk in
        /// reader order.
        /// </summary>
        private async Task<IEnumerable<DosageTypeModel>> GetAllAsync(DosageTypeGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var chunkedList = new List<DosageTypeModel>();

            // More than 200 ids are deduplicated and split into chunks of 200, one chunk per
            // series of reads; for example 450 ids give chunks of 200, 200 and 50. With 200 or
            // fewer, a single chunk carries the ids filter as given.
            var ids = query.Ids != null && query.Ids.Count() > 200
                ? query.Ids.Distinct().ChunkBy(200)
                : new List<List<string>> { query.Ids?.ToList() };

            // A null Ids becomes one null chunk, so a single unfiltered series of reads runs.
            foreach (var chunk in ids)
            {
                // The token is reset for each chunk, so every chunk starts from its first page.
                string continuationToken = null;

                while (true)
                {
                    // Language is left off so the reader returns untranslated names; translation
                    // is applied once over the merged list. The caller's page size is not
                    // passed on.
                    var dosageType = await dosageTypeReader.HandleAsync(new DosageTypeGetAllQuery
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

                    // Snatch the value in the desired structure and skip the result
                    if (dosageType.Items != null && dosageType.Items.Any())
                        chunkedList.AddRange(dosageType.Items);

                    // Only a null token ends the chunk; a page with no items but a token keeps the
                    // loop reading.
                    if (dosageType.ContinuationToken == null) break;
                    continuationToken = dosageType.ContinuationToken;
                };
            }

            return chunkedList;
        }

        /// <summary>
        /// The dosage type lookup is passed as a lambda, so it runs only when and if the event
        /// reader invokes it.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(DosageTypeGetAllEventsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await aggregateEventReader.GetAllAsync(() => dosageTypeReader.HandleAsync(new DosageTypeGetByIdQuery { Id = query.Id }, cancellationToken),
                query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches one page of events through the handler above and then adds details; paging
        /// follows the inner query's PageParameters.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DosageTypeGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var events = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, events, cancellationToken).ConfigureAwait(false);
        }

        private async Task<DosageTypeModel> ApplyTranslationsAsync(DosageTypeModel dosageType, string language,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null model, an empty language or en returns the model unchanged.
            if (dosageType == null || string.IsNullOrEmpty(language) || language =="en")
                return dosageType;

            // The returned language is discarded, so this call matters only for what the lookup
            // does, and it runs before any translation is fetched.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language },
                cancellationToken).ConfigureAwait(false);

            // The text id is derived from the model by EnglishTextIdCalculator and is the key into
            // the translations.
            var nameKey = EnglishTextIdCalculator.GetDosageTypeNameId(dosageType);

            var translationIds = new List<string> { nameKey };

            var translations = await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false);

            // ToDictionary throws ArgumentException if two translations share an Id.
            var translationsLookup = translations.ToDictionary(t => t.Id, t => t.Text);

            // With no translation for the key, the stored English name is kept.
            if (translationsLookup.ContainsKey(nameKey))
            {
                dosageType.Name = translationsLookup[nameKey];
            }

            return dosageType;
        }

        private async Task<PagedResult<DosageTypeModel>> ApplyTranslationsAsync(PagedResult<DosageTypeModel> dosageTypePagedResult, string language,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // An empty page, an empty language or en returns the page untouched, with no language
            // lookup.
            if (dosageTypePagedResult.Items == null || !dosageTypePagedResult.Items.Any() || string.IsNullOrEmpty(language) || language == "en")
                return dosageTypePagedResult;

            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language },
                cancellationToken).ConfigureAwait(false);

            var translationIds = new List<string>();

            // All ids go into one request, so a page of 50 items costs one translation call, not
            // 50.
            foreach (var dosage in dosageTypePagedResult.Items)
            {
                translationIds.Add(EnglishTextIdCalculator.GetDosageTypeNameId(dosage));
            }

            var translations = await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false);

            var translationsLookup = translations.ToDictionary(t => t.Id, t => t.Text);

            // Ids are recomputed per item, and names are replaced in place on the models the page
            // already holds.
            foreach (var dosage in dosageTypePagedResult.Items)
            {
                var translationId = EnglishTextIdCalculator.GetDosageTypeNameId(dosage);
                if (translationsLookup.ContainsKey(translationId))
                {
                    dosage.Name = translationsLookup[translationId];
                }
            }

            return dosageTypePagedResult;
        }

        /// <summary>
        /// Requests the translations unpaged and returns only Items, dropping any continuation
        /// token.
        /// </summary>
        private async Task<IEnumerable<TextTranslation.Models.TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var translations =  await textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            return translations.Items;
        }
    }
}
