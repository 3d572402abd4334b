/*
 * Answers section-option queries by reading options from the reader and, for a language other than
 * English, replacing each name in place with its translation. Get-all gathers every page by
 * continuation token, sorts by Order and translates the whole list in one translation request. The
 * cached query maps English to no language so both share one cache entry, and on a miss it runs
 * the get-all path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries
{
    public class DistributorProductDescriptionSectionOptionQueryHandler : IDistributorProductDescriptionSectionOptionQueryHandler
    {
        /// <summary>
        /// Holds full get-all results keyed by archive filter and language. It is filled only by
        /// the cached query.
        /// </summary>
        private readonly ICache cache;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly IDistributorProductDescriptionSectionOptionReader distributorProductDescriptionSectionOptionReader;

        public DistributorProductDescriptionSectionOptionQueryHandler(
            IDistributorProductDescriptionSectionOptionReader distributorProductDescriptionSectionOptionReader,
            ICache cache,
            ITextTranslationQueryHandler textTranslationQueryHandler)
        {
            this.cache = cache;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.distributorProductDescriptionSectionOptionReader = distributorProductDescriptionSectionOptionReader;
        }

        /// <summary>
        /// Reads one option and translates its name in place. If the reader returns null, null is
        /// returned untouched because ApplyTranslationsAsync returns early on null.
        /// </summary>
        public async Task<DistributorProductDescriptionSectionOptionModel> HandleAsync(DistributorProductDescriptionSectionOptionGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var result = await distributorProductDescriptionSectionOptionReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Follows continuation tokens until the reader returns none. For example, pages of 3, 0
        /// and 2 items with tokens "a", "b" and null give 5 options, which are then sorted by Order
        /// and translated.
        /// </summary>
        public async Task<IEnumerable<DistributorProductDescriptionSectionOptionModel>> HandleAsync(DistributorProductDescriptionSectionOptionGetAllQuery query, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var result = new List<DistributorProductDescriptionSectionOptionModel>();
            while (true)
            {
                var page = await distributorProductDescriptionSectionOptionReader.HandleAsync(
                    new DistributorProductDescriptionSectionOptionGetAllForReaderQuery
                    {
                        Archived = query.Archived,
                        PageParameters = new PageParametersModel { ContinuationToken = continuationToken },
                    }, cancellationToken).ConfigureAwait(false);

                // Null or empty Items adds nothing, but the loop still follows that page's token.
                if (page.Items != null && page.Items.Any())
                {
                    result.AddRange(page.Items);
                }

                // A null token marks the last page, and this break is the only way out of the
                // loop.
                if (page.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = page.ContinuationToken;
            }

            // Sorting happens after all pages are gathered, since each page holds only part of the
            // set. OrderBy is stable, so options with equal Order keep the reader's order.
            result = result.OrderBy(s => s.Order).ToList();
            await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Changes the passed query object itself: a null, empty or "en" Language becomes null.
        /// </summary>
        public async Task<IEnumerable<DistributorProductDescriptionSectionOptionModel>> HandleAsync(DistributorProductDescriptionSectionOptionGetAllWithCacheQuery query, CancellationToken cancellationToken = default)
        {
            // Makes English and no language share a key. For example, Archived true with "en"
            // gives "distributorproductdescriptionsectionoptions?archived=True&language=", and a
            // null Archived gives "archived=".
            if (string.IsNullOrEmpty(query.Language) || query.Language == "en")
            {
                query.Language = null;
            }

            string cacheKey = $"distributorproductdescriptionsectionoptions?archived={query.Archived}&language={query.Language}";
            // On a miss the factory runs the uncached get-all handler with the normalized values.
            // How long an entry lasts is up to ICache.
            return await cache.GetOrAddAsync(cacheKey, () => HandleAsync(new DistributorProductDescriptionSectionOptionGetAllQuery
            {
                Archived = query.Archived,
                Language = query.Language,
            }, cancellationToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches translations for all given ids in one unpaged request and returns only its
        /// items.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(IEnumerable<string> translationIds, string language, CancellationToken cancellationToken = default)
        {
            var result = await textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery
            {
                Language = language,
                Ids = translationIds,
                Paged = false,
            }, cancellationToken).ConfigureAwait(false);
            return result.Items;
        }

        /// <summary>
        /// Returns early for a null model and for no language or "en", so the name stays as read.
        /// </summary>
        private async Task ApplyTranslationsAsync(DistributorProductDescriptionSectionOptionModel model, string language, CancellationToken cancellationToken = default)
        {
            if (model == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(language) || language == "en")
            {
                return;
            }

            // The translation id is computed from the model. The list version computes it the same
            // way, so both look up the same id.
            string nameKey = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionOptionNameId(model);
            var keys = new List<string> { nameKey };

            var translations = (await GetTranslationsAsync(keys, language, cancellationToken).ConfigureAwait(false)).ToDictionary(t => t.Id, t => t.Text);
            // With no translation for the id, the name stays as it is.
            if (translations.ContainsKey(nameKey))
            {
                model.Name = translations[nameKey];
            }
        }
        /// <summary>
        /// Collects one id per model, fetches all translations in one call, then assigns matches in
        /// place. It enumerates models several times, so it needs a materialized list such as the
        /// one get-all passes.
        /// </summary>
        private async Task ApplyTranslationsAsync(IEnumerable<DistributorProductDescriptionSectionOptionModel> models, string language, CancellationToken cancellationToken = default)
        {
            // Empty lists and English return before any translation request is made.
            if (models == null || !models.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return;
            }

            var keys = new List<string>();
            foreach (var model in models)
            {
                string nameKey = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionOptionNameId(model);
                keys.Add(nameKey);
            }

            // ToDictionary throws if the returned items repeat an id.
            var translations = (await GetTranslationsAsync(keys, language, cancellationToken).ConfigureAwait(false)).ToDictionary(t => t.Id, t => t.Text);
            foreach (var model in models)
            {
                // Recomputed rather than kept from the first loop; it gives the same id that was
                // sent.
                string nameKey = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionOptionNameId(model);
                if (translations.ContainsKey(nameKey))
                {
                    model.Name = translations[nameKey];
                }
            }
        }
    }
}
