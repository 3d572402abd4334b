/*
 * Serves questionnaire reads and localizes their text. Each questionnaire query is answered by the
 * injected reader, then ApplyTranslationsAsync overwrites the name, description and section names
 * in place with whatever translations exist for the requested language, leaving the existing text
 * where none is found. The with-details query builds on the single-questionnaire lookups: it
 * fetches the referenced questions in chunks made by ChunkBy(400), drops questions that fail the
 * client restriction check, prunes sections to match, then loads option groups and their options.
 * Listing either walks the reader's continuation tokens, optionally capped by a maximum item
 * count, or reads up to 1000 ids one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Queries
{
    public class QuestionnaireQueryHandler : IQuestionnaireQueryHandler
    {
        /// <summary>
        /// The reader supplies the untranslated questionnaires for every public overload below,
        /// including each page of the list query and each id in the id list query.
        /// </summary>
        private readonly IQuestionnaireReader questionnaireReader;
        private readonly IQuestionQueryHandler questionQueryHandler;
        private readonly IQuestionOptionGroupQueryHandler questionOptionGroupQueryHandler;
        private readonly IQuestionOptionQueryHandler questionOptionQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;

        public QuestionnaireQueryHandler(
            IQuestionnaireReader questionnaireReader, 
            IQuestionQueryHandler questionQueryHandler, 
            IQuestionOptionGroupQueryHandler questionOptionGroupQueryHandler, 
            IQuestionOptionQueryHandler questionOptionQueryHandler, 
            ITextTranslationQueryHandler textTranslationQueryHandler, 
            ILanguageQueryHandler languageQueryHandler)
        {
            this.questionQueryHandler = questionQueryHandler;
            this.questionOptionGroupQueryHandler = questionOptionGroupQueryHandler;
            this.questionOptionQueryHandler = questionOptionQueryHandler;
            this.questionnaireReader = questionnaireReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
        }

        /// <inheritdoc/>
        public async Task<QuestionnaireModel> HandleAsync(QuestionnaireGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The reader result goes straight to translation; when Language is null, empty or "en"
            // it is returned as read, and a null result passes through unchanged.
            var result = await questionnaireReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null rather than an empty list when no ids are given, which the details query
        /// treats the same as finding no groups. Ids are split with ChunkBy(400) and each resulting
        /// chunk is paged until the handler reports no continuation token.
        /// </summary>
        private async Task<IEnumerable<QuestionOptionGroup.Models.QuestionOptionGroupModel>> GetQuestionOptionsGroupsAsync(IEnumerable<string> questionOptionGroupIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (questionOptionGroupIds == null || !questionOptionGroupIds.Any())
            {
                return null;
            }

            var result = new List<QuestionOptionGroup.Models.QuestionOptionGroupModel>();
            var chunkedGroups = questionOptionGroupIds.ChunkBy(400);

            foreach (var chunk in chunkedGroups)
            {
                // The token resets for each chunk, so each chunk's paging starts from its first
                // page.
                string continuationToken = null;

                do
                {
                    var pagedResult = await questionOptionGroupQueryHandler.HandleAsync(new QuestionOptionGroupGetAllQuery() { PageParameters = new PageParametersModel() { ContinuationToken = continuationToken }, Ids = chunk }, cancellationToken).ConfigureAwait(false);
                    
                    // Pages with null or empty Items add nothing but still advance the token.
                    if (pagedResult.Items != null && pagedResult.Items.Any())
                    {
                        result.AddRange(pagedResult.Items);
                    }

                    // Only a null token ends this chunk's loop.
                    continuationToken = pagedResult.ContinuationToken;
                }
                while (continuationToken != null);
            }

            return result;
        }

        /// <summary>
        /// Same chunk-and-page pattern as the option group loader, additionally passing the
        /// language on to the question handler; null or empty ids give null.
        /// </summary>
        private async Task<IEnumerable<Question.Models.QuestionModel>> GetQuestionsAsync(IEnumerable<string> questionIds, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (questionIds == null || !questionIds.Any())
            {
                return null;
            }

            var result = new List<Question.Models.QuestionModel>();
            var chunkedGroups = questionIds.ChunkBy(400);

            foreach (var chunk in chunkedGroups)
            {
                string continuationToken = null;

                do
                {
                    var pagedResult = await questionQueryHandler.HandleAsync(new Question.Queries.QuestionGetAllQuery() { PageParameters = new PageParametersModel() { ContinuationToken = continuationToken }, Ids = chunk, Language = language }, cancellationToken).ConfigureAwait(false);

                    if (pagedResult.Items != null && pagedResult.Items.Any())
                    {
                        result.AddRange(pagedResult.Items);
                    }

                    continuationToken = pagedResult.ContinuationToken;
                }
                while (continuationToken != null);
            }

            return result;
        }

        /// <summary>
        /// Requests every option in one unpaged query, with no chunking, and returns the handler's
        /// Items as they come.
        /// </summary>
        private async Task<IEnumerable<QuestionOption.Models.QuestionOptionModel>> GetQuestionOptionsAsync(IEnumerable<string> questionOptionIds, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            return (await questionOptionQueryHandler.HandleAsync(new QuestionOptionGetAllQuery() { Paged = false, Ids = questionOptionIds, Language = language }, cancellationToken).ConfigureAwait(false)).Items;
        }

        /// <summary>
        /// The result always carries the query's ClientContext; Questions, QuestionOptionGroups and
        /// QuestionOptions stay unset whenever an earlier step finds nothing to follow.
        /// </summary>
        public async Task<QuestionnaireWithDetailsModel> HandleAsync(QuestionnaireGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = new QuestionnaireWithDetailsModel()
            {
                ClientContext = query.ClientContext
            };
            // Without a version the current questionnaire is read; with one, the versioned
            // overload returns a JSON copy. Both paths translate the questionnaire into
            // query.Language.
            result.Questionnaire = await (!query.Version.HasValue ? HandleAsync(new QuestionnaireGetByIdQuery() { Id = query.Id, Language = query.Language }, cancellationToken).ConfigureAwait(false) : HandleAsync(new QuestionnaireGetByIdAndVersionQuery() { Id = query.Id, Version = query.Version.Value, Language = query.Language }, cancellationToken).ConfigureAwait(false));

            // A questionnaire with no sections has no questions to resolve, so only it and the
            // context are returned.
            if (result.Questionnaire.Sections == null || !result.Questionnaire.Sections.Any())
            {
                return result;
            }

            // Sections with a null Questions list are skipped, and Distinct collapses a question
            // used in several sections so it is fetched once.
            var questionIds = result.Questionnaire.Sections.Where(s => s.Questions != null).SelectMany(s => s.Questions.Select(q => q.Id)).Distinct().ToList();

            result.Questions = await GetQuestionsAsync(questionIds, query.Language, cancellationToken).ConfigureAwait(false);

            // Keeps only questions whose ClientRestrictions match the caller's ClientContext.
            result.Questions = result.Questions?.Where(q => ClientRestrictionMatcher.MatchesContext(q.ClientRestrictions, result.ClientContext))?.ToList();

            // An empty filtered list is stored as null, so the result never carries an empty
            // Questions list.
            if (result.Questions == null || !result.Questions.Any())
            {
                result.Questions = null;
            }

            // Holds the ids of the questions that survived filtering; when none survived the set
            // stays empty and every section ends up without questions.
            var questionIdHashSet = new HashSet<string>();

            if (result.Questions != null && result.Questions.Any())
            {
                questionIdHashSet.UnionWith(result.Questions.Select(q => q.Id));
            }

            foreach (var section in result.Questionnaire.Sections)
            {
                // Sections whose Questions are null or empty are left alone here and are removed
                // by the next step anyway.
                if (section.Questions != null && section.Questions.Any())
                {
                    section.Questions = section.Questions.Where(q => questionIdHashSet.Contains(q.Id)).ToList();
                }
            }

            // Drops sections left with no questions; for example, a section whose two questions
            // both failed the restriction check disappears from the result.
            result.Questionnaire.Sections = result.Questionnaire.Sections.Where(s => s.Questions != null && s.Questions.Any()).ToList();

            if (result.Questions != null)
            {
                // Option groups are gathered only from the kept questions, skipping those without
                // a QuestionOptionGroupId.
                var questionOptionGroupIds = result.Questions.Where(s => s.QuestionOptionGroupId != null).Select(s => s.QuestionOptionGroupId).Distinct().ToList();

                result.QuestionOptionGroups = await GetQuestionOptionsGroupsAsync(questionOptionGroupIds, cancellationToken).ConfigureAwait(false);

                // With no groups, QuestionOptions is left unset and the result is returned early.
                if (result.QuestionOptionGroups == null || !result.QuestionOptionGroups.Any())
                {
                    return result;
                }

                // Option ids from all groups are merged and de-duplicated before the single
                // options lookup.
                var questionOptionIds = result.QuestionOptionGroups.Where(s => s.QuestionOptionIds != null).SelectMany(s => s.QuestionOptionIds).Distinct().ToList();

                result.QuestionOptions = await GetQuestionOptionsAsync(questionOptionIds, query.Language, cancellationToken).ConfigureAwait(false);
            }
            
            return result;
        }

        /// <inheritdoc/>
        public async Task<QuestionnaireModel> HandleAsync(QuestionnaireGetByIdAndVersionQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The reader's result is round-tripped through JSON to get a separate object graph, so
            // translation, which overwrites texts in place, changes the copy and not the instance
            // the reader returned. A null result serializes to "null" and comes back as null.
            var result = JsonConvert.DeserializeObject<QuestionnaireModel>(JsonConvert.SerializeObject(await questionnaireReader.HandleAsync(query, cancellationToken).ConfigureAwait(false)));

            return await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Three modes: no ids with Paged true honours the caller's token and MaxItemCount, no ids
        /// otherwise reads every page, and an id list reads each id individually; all of them
        /// translate the collected items in one batch.
        /// </summary>
        public async Task<PagedResult<QuestionnaireModel>> HandleAsync(QuestionnaireGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Ids cannot be combined with a continuation token or MaxItemCount, because the id
            // path does no paging.
            if ((query.Ids != null && query.Ids.Any()) && ((!string.IsNullOrEmpty(query.PageParameters?.ContinuationToken) || query.PageParameters?.MaxItemCount != null)))
            {
                throw new InvalidOperationException("Cannot use Ids with paging parameters.");
            }

            // ContinuationToken stays null unless the paged branch stops early at MaxItemCount.
            var result = new PagedResult<QuestionnaireModel>()
            {
                ContinuationToken = null
            };

            if (query.Ids == null || !query.Ids.Any())
            {
                var resultItems = new List<QuestionnaireModel>();

                if (query.Paged == true)
                {
                    var continuationToken = query.PageParameters?.ContinuationToken;
                    do
                    {
                        int? maxCount = null;

                        if (query.PageParameters?.MaxItemCount != null)
                        {
                            // Asks the reader only for the remainder: with MaxItemCount 50 and 30
                            // items kept so far, the next page requests at most 20.
                            maxCount = query.PageParameters.MaxItemCount.Value - resultItems.Count();
                        }

                        // The inner query carries only paging and BlobModifiedOnOrAfter; Archived
                        // filtering and translation are applied here afterwards.
                        var pagedResult = await questionnaireReader.HandleAsync(new QuestionnaireGetAllQuery() { PageParameters = new PageParametersModel() { MaxItemCount = maxCount, ContinuationToken = continuationToken }, BlobModifiedOnOrAfter = query.BlobModifiedOnOrAfter }, cancellationToken).ConfigureAwait(false);
                                                
                        if (pagedResult.Items != null && pagedResult.Items.Any())
                        {
                            // Archived is filtered after reading, so a page can add fewer items
                            // than requested, and the loop then fetches more to fill the cap.
                            resultItems.AddRange(pagedResult.Items.Where(i => (query.Archived != null ? i.Archived == query.Archived : true)));
                        }

                        continuationToken = pagedResult.ContinuationToken;
                        // An empty token from the reader is treated as the end, the same as null.
                        continuationToken = string.IsNullOrEmpty(continuationToken) ? null : continuationToken;

                        if (continuationToken != null)
                        {
                            // The token is handed back only when more pages exist and the cap is
                            // reached, letting the caller resume from there; a listing that runs
                            // out of pages leaves it null.
                            if (query.PageParameters?.MaxItemCount != null && resultItems.Count() >= query.PageParameters.MaxItemCount)
                            {
                                result.ContinuationToken = continuationToken;
                            }
                        }
                    }
                    while (continuationToken != null && (query.PageParameters?.MaxItemCount == null || resultItems.Count() < query.PageParameters.MaxItemCount));
                }
                else
                {
                    // The unpaged branch ignores any caller token and MaxItemCount and reads from
                    // the first page to the last.
                    string continuationToken = null;

                    do
                    {
                        var pagedResult = await questionnaireReader.HandleAsync(new QuestionnaireGetAllQuery() { PageParameters = new PageParametersModel() { ContinuationToken = continuationToken }, BlobModifiedOnOrAfter = query.BlobModifiedOnOrAfter }, cancellationToken).ConfigureAwait(false);
                        
                        if (pagedResult.Items != null && pagedResult.Items.Any())
                        {
                            resultItems.AddRange(pagedResult.Items.Where(i => (query.Archived != null ? i.Archived == query.Archived : true)));
                        }

                        continuationToken = pagedResult.ContinuationToken;
                        continuationToken = string.IsNullOrEmpty(continuationToken) == true ? null : continuationToken;
                    }
                    while (continuationToken != null);
                }

                result.Items = resultItems;

                return await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
            }

            // Checked before any read, so a list of 1001 ids fails without touching the reader.
            if (query.Ids.Count() > 1000)
            {
                throw new InvalidOperationException("Due to query limits only 1000 ids can be matched at once");
            }

            var resultItems1 = new List<QuestionnaireModel>();

            foreach (var item in query.Ids)
            {
                // Each id is one reader call with no language set; translation follows once for
                // the whole list.
                var singleResult = await questionnaireReader.HandleAsync(new QuestionnaireGetByIdQuery() { Id = item }, cancellationToken).ConfigureAwait(false);

                // A null Archived keeps every questionnaire; otherwise only those whose Archived
                // equals it are kept.
                if (query.Archived == null || query.Archived == singleResult.Archived)
                {
                    resultItems1.Add(singleResult);
                }
            }

            result.Items = resultItems1;

            return await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the same instance after overwriting its texts; a null questionnaire, a null or
        /// empty language and "en" skip all lookups. Keys for the name, description and each
        /// section name go out in one translation query, and any text without a translation keeps
        /// its current value. The dictionary built from the reply throws if two returned entries
        /// share an Id.
        /// </summary>
        private async Task<QuestionnaireModel> ApplyTranslationsAsync(QuestionnaireModel questionnaire, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (questionnaire == null || string.IsNullOrEmpty(language) || language == "en")
            {
                return questionnaire;
            }

            // Make sure it's a supported language
            var languageModel = await languageQueryHandler.HandleAsync(new Bratalor.Insights.Cloud.Domain.Language.Queries.LanguageGetByIdQuery() { Id = language }, cancellationToken).ConfigureAwait(false);

            // Build keys
            var nameKey = EnglishTextIdCalculator.GetQuestionnaireNameId(questionnaire);
            var descriptionKey = EnglishTextIdCalculator.GetQuestionnaireDescriptionId(questionnaire);
            var translationIds = new List<string>(){ nameKey, descriptionKey };

            if (questionnaire.Sections != null && questionnaire.Sections.Any())
            {
                foreach(var section in questionnaire.Sections)
                {
                    // Section keys combine the questionnaire id with the section and are
                    // recomputed the same way when the texts are applied below.
                    translationIds.Add(EnglishTextIdCalculator.GetQuestionnaireSectionNameId(questionnaire.Id, section));
                }
            }

            // Get translation dictionary
            var translations = (await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false))
                .ToDictionary(t => t.Id, t => t.Text);

            // Set texts on questionnaire
            if (translations.ContainsKey(nameKey))
            {
                questionnaire.Name = translations[nameKey];
            }

            if (translations.ContainsKey(descriptionKey))
            {
                questionnaire.Description = translations[descriptionKey];
            }

            if (questionnaire.Sections != null && questionnaire.Sections.Any())
            {
                foreach (var section in questionnaire.Sections)
                {
                    var sectionNameKey = EnglishTextIdCalculator.GetQuestionnaireSectionNameId(questionnaire.Id, section);

                    if (translations.ContainsKey(sectionNameKey))
                    {
                        section.Name = translations[sectionNameKey];
                    }
                }
            }

            return questionnaire;
        }

        /// <summary>
        /// Batch form for list results: keys for every questionnaire in Items go into one
        /// translation request, then each questionnaire's texts are overwritten from the shared
        /// dictionary. Null or empty Items, or a null, empty or "en" language, return the result
        /// untouched.
        /// </summary>
        private async Task<PagedResult<QuestionnaireModel>> ApplyTranslationsAsync(PagedResult<QuestionnaireModel> questionnairePagedResult, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (questionnairePagedResult.Items == null || !questionnairePagedResult.Items.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return questionnairePagedResult;
            }

            // Make sure it's a supported language
            var languageModel = await languageQueryHandler.HandleAsync(new Bratalor.Insights.Cloud.Domain.Language.Queries.LanguageGetByIdQuery() { Id = language }, cancellationToken).ConfigureAwait(false);

            // Build keys
            var translationIds = new List<string>();
            // Every questionnaire adds two keys plus one per section; for example, three
            // questionnaires with two sections each send 12 ids.
            foreach (var questionnaire in questionnairePagedResult.Items)
            {
                translationIds.Add(EnglishTextIdCalculator.GetQuestionnaireNameId(questionnaire));
                translationIds.Add(EnglishTextIdCalculator.GetQuestionnaireDescriptionId(questionnaire));

                if (questionnaire.Sections != null && questionnaire.Sections.Any())
                {
                    foreach (var section in questionnaire.Sections)
                    {
                        translationIds.Add(EnglishTextIdCalculator.GetQuestionnaireSectionNameId(questionnaire.Id, section));
                    }
                }
            }

            // Get translation dictionary
            var translations = (await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false))
                    .ToDictionary(t => t.Id, t => t.Text);

            // Set texts on questionnaire
            foreach (var questionnaire in questionnairePagedResult.Items)
            {
                // Keys are recomputed per questionnaire to match those built above, so a missing
                // translation leaves that text as it was.
                var nameKey = EnglishTextIdCalculator.GetQuestionnaireNameId(questionnaire);
                var descriptionKey = EnglishTextIdCalculator.GetQuestionnaireDescriptionId(questionnaire);

                if (translations.ContainsKey(nameKey))
                {
                    questionnaire.Name = translations[nameKey];
                }

                if (translations.ContainsKey(descriptionKey))
                {
                    questionnaire.Description = translations[descriptionKey];
                }

                if (questionnaire.Sections != null && questionnaire.Sections.Any())
                {
                    foreach (var section in questionnaire.Sections)
                    {
                        var sectionNameKey = EnglishTextIdCalculator.GetQuestionnaireSectionNameId(questionnaire.Id, section);

                        if (translations.ContainsKey(sectionNameKey))
                        {
                            section.Name = translations[sectionNameKey];
                        }
                    }
                }
            }

            return questionnairePagedResult;
        }

        /// <summary>
        /// Sends one unpaged translation query for all ids in the given language and returns the
        /// handler's Items, which both callers turn into an Id-to-Text dictionary.
        /// </summary>
        private async Task<IEnumerable<TextTranslation.Models.TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            return (await textTranslationQueryHandler.HandleAsync(new TextTranslation.Queries.TextTranslationGetAllQuery() { Language = language, Ids = translationIds, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
        }
    }
}
