/*
 * Serves text template reads by delegating to the reader and then swapping each body for its
 * translation in the requested language. The three public handlers fetch data first, then call one
 * of two ApplyTranslationsAsync overloads. Those overloads look up the language, ask
 * GetTranslationsAsync for translations keyed by EnglishTextIdCalculator body ids, and replace a
 * body only when its placeholders match the stored Placeholders. The get-all handler loops over
 * reader pages until the token runs out or MaxItemCount is reached, then translates the combined
 * list in one batch. Bodies are changed in place on the models the reader returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Queries
{
    public class TextTemplateQueryHandler : ITextTemplateQueryHandler
    {
        private readonly ITextTemplateReader textTemplateReader;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;

        public TextTemplateQueryHandler(ITextTemplateReader textTemplateReader, ITextTranslationQueryHandler textTranslationQueryHandler, ILanguageQueryHandler languageQueryHandler)
        {
            this.textTemplateReader = textTemplateReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
        }

        /// <summary>
        /// Reads the requested version, then translates it; a null result from the reader is
        /// returned unchanged as null.
        /// </summary>
        public async Task<TextTemplateModel> HandleAsync(TextTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await textTemplateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
        }

        public async Task<TextTemplateModel> HandleAsync(TextTemplateGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await textTemplateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gathers reader pages into one list so that Archived filtering and MaxItemCount apply
        /// across pages, then returns the last page's token so a caller can resume from there.
        /// </summary>
        public async Task<PagedResult<TextTemplateModel>> HandleAsync(TextTemplateGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var allItems = new List<TextTemplateModel>();
            string continuationToken = query.PageParameters?.ContinuationToken;

            do
            {
                // Asks only for the items still missing, for example MaxItemCount 10 with 7
                // collected requests 3; without MaxItemCount this stays null and pages are read
                // until the token is null.
                var remaining = query.PageParameters?.MaxItemCount is int max ? max - allItems.Count : (int?)null;

                // Language is not forwarded because translation runs once over the collected list;
                // Archived and BlobModifiedOnOrAfter are passed through on every page.
                var page = await textTemplateReader.HandleAsync(new TextTemplateGetAllQuery { 
                    PageParameters = new PageParametersModel { MaxItemCount = remaining, ContinuationToken = continuationToken }, 
                    Archived = query.Archived,
                    BlobModifiedOnOrAfter = query.BlobModifiedOnOrAfter
                }, cancellationToken).ConfigureAwait(false);

                if (page.Items != null && page.Items.Any())
                {
                    // Archived is checked again here, so only items matching the requested flag
                    // are kept whatever a page returns; with no flag every item is kept.
                    allItems.AddRange(page.Items.Where(i => !query.Archived.HasValue || i.Archived == query.Archived.Value));
                }
                continuationToken = page.ContinuationToken;

                // For example, MaxItemCount 10, a first page of 10 with 3 archived items dropped
                // keeps 7 and continues, and a second page of 3 reaches 10 and stops. With
                // MaxItemCount 0 the loop stops after the first page.
                if (continuationToken == null || (query.PageParameters?.MaxItemCount is int maxC && allItems.Count >= maxC))
                {
                    break;
                }

            } while (true);

            var result = new PagedResult<TextTemplateModel>
            {
                ContinuationToken = continuationToken,
                Items = allItems
            };

            return await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
        }

        // Private Methods

        private async Task<IEnumerable<TextTemplateModel>> GetAllTextTemplatesAsync(bool? archived, CancellationToken cancellationToken = default(CancellationToken))
        {
            var textTemplates = new List<TextTemplateModel>();
            string continuationToken = null;

            do
            {
                var result = await HandleAsync(new TextTemplateGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = continuationToken }, Archived = archived }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    textTemplates.AddRange(result.Items);
                }

                if (null == result.ContinuationToken)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;

            } while (true);

            return textTemplates;
        }

        /// <summary>
        /// Leaves the template untouched when it is null or the language is empty or "en", so no
        /// lookups happen in those cases.
        /// </summary>
        private async Task<TextTemplateModel> ApplyTranslationsAsync(TextTemplateModel textTemplate, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if(textTemplate == null || string.IsNullOrEmpty(language) || language == "en")
            {
                return textTemplate;
            }

            // The language lookup's result is not used, but it is awaited before translations are
            // fetched, so any exception it raises ends the method before the body changes.
            var _ = await languageQueryHandler.HandleAsync(new Bratalor.Insights.Cloud.Domain.Language.Queries.LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            var bodyKey = EnglishTextIdCalculator.GetTextTemplateBodyId(textTemplate);
            var translationIds = new List<string> { bodyKey };

            // ToDictionary throws if the returned translations repeat an Id.
            var translations = (await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false))
                                .ToDictionary(t => t.Id, t => t.Text);

            // A null Placeholders list becomes an empty set, so a template without placeholders
            // accepts any translation that contains no {{...}} markers.
            var originalPlaceholders = textTemplate.Placeholders == null ? new HashSet<string>() : new HashSet<string>(textTemplate.Placeholders);
            var translatedBody = textTemplate.Body;

            if (translations.ContainsKey(bodyKey))
            {
                translatedBody = translations[bodyKey];
            }

            var extractedPlaceholders = TextTemplatePlaceHolderCalculator.GetPlaceholdersFromBody(translatedBody);
            var translatedPlaceholders = extractedPlaceholders == null ? new HashSet<string>() : new HashSet<string>(extractedPlaceholders);

            // The translated body is used only when its placeholders equal the stored set. With
            // Placeholders {name}, "Hola {{name}}" is accepted, while "Hola {{nombre}}" is
            // rejected and the English body is kept.
            if (originalPlaceholders.SetEquals(translatedPlaceholders))
            {
                textTemplate.Body = translatedBody;
            }

            return textTemplate;
        }

        /// <summary>
        /// Batch form of the single-template translation: one language lookup and one translation
        /// request cover every item on the page, and an empty or missing item list returns early.
        /// </summary>
        private async Task<PagedResult<TextTemplateModel>> ApplyTranslationsAsync(PagedResult<TextTemplateModel> result, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (result.Items == null || !result.Items.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return result;
            }

            var _ = await languageQueryHandler.HandleAsync(new Bratalor.Insights.Cloud.Domain.Language.Queries.LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            // Collect all English text IDs needed for batch translation lookup
            var translationIds = new List<string>();

            // One body id per item; each item's id is derived again in the loop below to find its
            // match.
            foreach (var textTemplate in result.Items)
            {
                translationIds.Add(EnglishTextIdCalculator.GetTextTemplateBodyId(textTemplate));
            }

            // Get all translations in one call
            var translations = (await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false))
                                .ToDictionary(t => t.Id, t => t.Text);

            // Each item gets the same placeholder check as a single template, so a translation
            // that changes, adds or drops a placeholder leaves that item's English body in place.
            foreach (var textTemplate in result.Items)
            {
                var translatedBody = textTemplate.Body;
                var originalPlaceholders = textTemplate.Placeholders == null ? new HashSet<string>() : new HashSet<string>(textTemplate.Placeholders);

                var bodyKey = EnglishTextIdCalculator.GetTextTemplateBodyId(textTemplate);

                if (translations.ContainsKey(bodyKey))
                {
                    translatedBody = translations[bodyKey];
                }
                
                var extractedPlaceholers = TextTemplatePlaceHolderCalculator.GetPlaceholdersFromBody(translatedBody);
                var translatedPlaceholders = extractedPlaceholers == null ? new HashSet<string>() : new HashSet<string>(extractedPlaceholers);

                if (originalPlaceholders.SetEquals(translatedPlaceholders))
                {
                    textTemplate.Body = translatedBody;
                }
            }

            return result;
        }

        /// <summary>
        /// Requests every translation for the given ids in the language unpaged, so the result is
        /// meant to hold all matches in one response.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            var translationsResult = await textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            return translationsResult.Items;
        }
    }
}
