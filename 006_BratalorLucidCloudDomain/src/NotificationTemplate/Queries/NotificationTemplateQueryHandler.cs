/*
 * Serves notification templates from the reader, optionally through a cache, with subject, body
 * and HTML body replaced by translations in the requested language. Single-template queries
 * default the language to "en", go through the cache when UseCache is set, then read and
 * translate. The get-all query pages through the reader, filters on Archived in memory and
 * translates the whole result in one batch. Both translation paths look up text ids built by
 * EnglishTextIdCalculator and accept a translation only when it keeps the template's placeholder
 * set. Queries passed in are mutated: Language and UseCache may be overwritten.
 */
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries
{
    public class NotificationTemplateQueryHandler : INotificationTemplateQueryHandler
    {
        private readonly INotificationTemplateReader notificationTemplateReader;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        /// <summary>
        /// Shared cache whose entries hold already translated templates, so the language is part of
        /// every key built here.
        /// </summary>
        private readonly ICache cache;

        public NotificationTemplateQueryHandler(INotificationTemplateReader notificationTemplateReader, ITextTranslationQueryHandler textTranslationQueryHandler, ILanguageQueryHandler languageQueryHandler, ICache cache)
        {
            this.notificationTemplateReader = notificationTemplateReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.cache = cache;
        }

        public async Task<NotificationTemplateModel?> HandleAsync(NotificationTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default)
        {
            if (query.Language == null)
            {
                // A null language becomes "en", which fixes the cache key and makes
                // ApplyTranslationsAsync return the stored text untouched.
                query.Language = "en";
            }

            // On a miss the cache calls back into this method; UseCache is cleared first so the
            // nested call reads and translates instead of going to the cache again. Entries expire
            // one day after being added.
            if (query.UseCache)
            {
                query.UseCache = false;
                return await cache.GetOrAddAsync($"notificationtemplates?id={query.Id}&language={query.Language}&version={query.Version}", () => HandleAsync(query, cancellationToken), DateTimeOffset.UtcNow.AddDays(1)).ConfigureAwait(false);
            }

            var notificationTemplate = await notificationTemplateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return await ApplyTranslationsAsync(notificationTemplate, query.Language, cancellationToken).ConfigureAwait(false);
        }

        public async Task<NotificationTemplateModel?> HandleAsync(NotificationTemplateGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            if (query.Language == null)
            {
                query.Language = "en";
            }

            // Same cache re-entry as the versioned overload, but the key has no version and no
            // expiry is passed.
            if (query.UseCache)
            {
                query.UseCache = false;
                return await cache.GetOrAddAsync($"notificationtemplates?id={query.Id}&language={query.Language}", () => HandleAsync(query, cancellationToken)).ConfigureAwait(false);
            }

            var notificationTemplate = await notificationTemplateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return await ApplyTranslationsAsync(notificationTemplate, query.Language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Collects filtered items across reader pages until the caller's MaxItemCount is reached
        /// or the reader has no more pages; with no MaxItemCount it reads every remaining page.
        /// </summary>
        public async Task<PagedResult<NotificationTemplateModel>> HandleAsync(NotificationTemplateGetAllQuery query, CancellationToken cancellationToken = default)
        {
            List<NotificationTemplateModel> notificationTemplates = new List<NotificationTemplateModel>();
            string? continuationToken = query.PageParameters?.ContinuationToken;
            do
            {
                // Each request asks only for what is still missing: with MaxItemCount 10 and 4
                // items kept so far, the next request asks for 6. Null means no limit.
                var maxItemCount = query.PageParameters?.MaxItemCount == null
                    ? (int?)null
                    : query.PageParameters.MaxItemCount - notificationTemplates.Count;

                // A fresh query is built so the caller's PageParameters are not changed; Language
                // is left out because translation runs once at the end.
                var queryResult = await notificationTemplateReader.HandleAsync(new NotificationTemplateGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = maxItemCount,
                        ContinuationToken = continuationToken
                    },
                    Archived = query.Archived,
                    BlobModifiedOnOrAfter = query.BlobModifiedOnOrAfter
                }, cancellationToken).ConfigureAwait(false);

                if (queryResult.Items?.Any() == true)
                {
                    // Filter the items in memory so that if archived is true, archived templates are returned, if archived is false, non-archived are
                    // returned, and if archived is null, both are returned.
                    notificationTemplates.AddRange(queryResult.Items.Where(i => !query.Archived.HasValue || i.Archived == query.Archived.Value));
                }

                // The last token is handed back so the caller can resume. Filtering drops items
                // after the reader returns them, so a page can add fewer than requested and the
                // loop then fetches more.
                continuationToken = queryResult.ContinuationToken;
            } while (continuationToken != null && (query.PageParameters?.MaxItemCount == null || notificationTemplates.Count < query.PageParameters.MaxItemCount.Value));

            var short_result = new PagedResult<NotificationTemplateModel>
            {
                ContinuationToken = continuationToken,
                Items = notificationTemplates
            };

            // Language is not defaulted here; a null value makes ApplyTranslationsAsync return the
            // page unchanged.
            return await ApplyTranslationsAsync(short_result, query.Language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads every template by calling the public get-all handler page by page with no
        /// MaxItemCount and no language, so results come back untranslated; a null archived returns
        /// both archived and non-archived templates.
        /// </summary>
        private async Task<IEnumerable<NotificationTemplateModel>> GetAllNotificationTemplatesAsync(bool? archived, CancellationToken cancellationToken = default)
        {
            List<NotificationTemplateModel> notificationTemplates = new List<NotificationTemplateModel>();
            string? continuationToken = null;
            do
            {
                var result = await HandleAsync(new NotificationTemplateGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken
                    },
                    Archived = archived
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    notificationTemplates.AddRange(result.Items);
                }

                // Only a missing token ends the loop; an empty page with a token keeps it going.
                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }
            while (true);

            return notificationTemplates;
        }

        /// <summary>
        /// Translates one template in place and returns the same instance.
        /// </summary>
        private async Task<NotificationTemplateModel> ApplyTranslationsAsync(NotificationTemplateModel notificationTemplate, string language, CancellationToken cancellationToken = default)
        {
            // A null template, an empty language or "en" skips every lookup, since the stored text
            // is English.
            if (notificationTemplate == null || string.IsNullOrEmpty(language) || language == "en")
            {
                return notificationTemplate;
            }

            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            // Get translations for subject and body
            var subjectKey = EnglishTextIdCalculator.GetNotificationTemplateSubjectId(notificationTemplate);
            var bodyKey = EnglishTextIdCalculator.GetNotificationTemplateBodyId(notificationTemplate);
            var htmlBodyKey = EnglishTextIdCalculator.GetNotificationTemplateHtmlBodyId(notificationTemplate);
            var textTranslationIds = new List<string>
            {
                subjectKey,
                bodyKey,
                htmlBodyKey
            };
            // One batched call fetches all three texts; ToDictionary throws if two returned
            // entries share an Id.
            var translations = await textTranslationQueryHandler.GetTranslationsAsync(textTranslationIds, language, cancellationToken).ConfigureAwait(false);
            var subjectAndBodyTranslations = translations.ToDictionary(t => t.Id, t => t.Text);

            var placeholders = notificationTemplate.Placeholders == null ? new HashSet<string>() : new HashSet<string>(notificationTemplate.Placeholders);
            var translatedSubject = notificationTemplate.Subject;
            var translatedBody = notificationTemplate.Body;
            var translatedHtmlBody = notificationTemplate.HtmlBody;

            // A field with no translation keeps its stored text, so some fields can be translated
            // while others stay English.
            if (subjectAndBodyTranslations.ContainsKey(subjectKey))
            {
                translatedSubject = subjectAndBodyTranslations[subjectKey];
            }

            if (subjectAndBodyTranslations.ContainsKey(bodyKey))
            {
                translatedBody = subjectAndBodyTranslations[bodyKey];
            }

            if (subjectAndBodyTranslations.ContainsKey(htmlBodyKey))
            {
                translatedHtmlBody = subjectAndBodyTranslations[htmlBodyKey];
            }

            // Placeholders are recomputed from the translated subject, body and HTML body
            // together, not per field.
            var placeholdersFound = NotificationTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(translatedSubject, translatedBody, translatedHtmlBody);
            var placeholdersAfterTranslation =
                placeholdersFound == null ? new HashSet<string>() : new HashSet<string>(placeholdersFound);

            // Only return the translated subject and body if the set of placeholders is the same as the original set of placeholders.
            if (placeholders.SetEquals(placeholdersAfterTranslation))
            {
                notificationTemplate.Subject = translatedSubject;
                notificationTemplate.Body = translatedBody;
                notificationTemplate.HtmlBody = translatedHtmlBody;
            }

            return notificationTemplate;
        }

        /// <summary>
        /// Batch version for a page: one translation request covers every template's three ids,
        /// then each template is checked on its own.
        /// </summary>
        private async Task<PagedResult<NotificationTemplateModel>> ApplyTranslationsAsync(PagedResult<NotificationTemplateModel> result, string language, CancellationToken cancellationToken = default)
        {
            if (result.Items is null || !result.Items.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return result;
            }

            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            // Get translations for subject and body
            var textTranslationIds = new List<string>();
            foreach (var template in result.Items)
            {
                textTranslationIds.Add(EnglishTextIdCalculator.GetNotificationTemplateBodyId(template));
                textTranslationIds.Add(EnglishTextIdCalculator.GetNotificationTemplateHtmlBodyId(template));
                textTranslationIds.Add(EnglishTextIdCalculator.GetNotificationTemplateSubjectId(template));
            }

            // With N templates the request carries 3N ids; ToDictionary throws on repeated Ids in
            // the response.
            var translations = await textTranslationQueryHandler.GetTranslationsAsync(textTranslationIds, language, cancellationToken).ConfigureAwait(false);
            var subjectAndBodyTranslations = translations.ToDictionary(t => t.Id, t => t.Text);

            foreach (var template in result.Items)
            {
                var translatedSubject = template.Subject;
                var translatedBody = template.Body;
                var translatedHtmlBody = template.HtmlBody;
                var placeholders = template.Placeholders == null ? new HashSet<string>() : new HashSet<string>(template.Placeholders);

                // Keys are rebuilt from the same template, so they match the ids requested above.
                var bodyKey = EnglishTextIdCalculator.GetNotificationTemplateBodyId(template);
                var htmlBodyKey = EnglishTextIdCalculator.GetNotificationTemplateHtmlBodyId(template);
                var subjectKey = EnglishTextIdCalculator.GetNotificationTemplateSubjectId(template);

                if (subjectAndBodyTranslations.ContainsKey(bodyKey))
                {
                    translatedBody = subjectAndBodyTranslations[bodyKey];
                }

                if (subjectAndBodyTranslations.ContainsKey(htmlBodyKey))
                {
                    translatedHtmlBody = subjectAndBodyTranslations[htmlBodyKey];
                }

                if (subjectAndBodyTranslations.ContainsKey(subjectKey))
                {
                    translatedSubject = subjectAndBodyTranslations[subjectKey];
                }

                var placeholdersFound = NotificationTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(translatedSubject, translatedBody, translatedHtmlBody);
                var placeholdersAfterTranslation =
                    placeholdersFound == null ? new HashSet<string>() : new HashSet<string>(placeholdersFound);

                // Only return the translated subject and body if the set of placeholders is the same as the original set of placeholders.
                if (placeholders.SetEquals(placeholdersAfterTranslation))
                {
                    template.Subject = translatedSubject;
                    template.Body = translatedBody;
                    template.HtmlBody = translatedHtmlBody;
                }
            }

            // Items are changed in place, so the returned object is the one passed in.
            return result;
        }
    }
}
