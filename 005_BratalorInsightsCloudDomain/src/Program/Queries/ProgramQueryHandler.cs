/*
 * Answers program queries from the program reader, the program cache reader or the aggregate event
 * reader. For name and description it then replaces the English text with translations in the
 * requested language. Single results and pages share one translation path. When the language is
 * set and not "en", the language is looked up first. Then the translation ids for each program's
 * name and description are computed, all of them are fetched in one unpaged query, and any text
 * found overwrites the model in place. Cached results are round-tripped through JSON into fresh
 * models before translation. Event queries return history untranslated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Insights.Cloud.Domain.Program.Queries
{
    public class ProgramQueryHandler : IProgramQueryHandler
    {
        private readonly IProgramCacheReader programCacheReader;
        private readonly IProgramReader programReader;
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;


        public ProgramQueryHandler(IProgramReader programReader, 
                                        IAggregateEventReader aggregateEventReader,
                                        IProgramCacheReader programCacheReader,
                                        ITextTranslationQueryHandler textTranslationQueryHandler,
                                        ILanguageQueryHandler languageQueryHandler,
		                                IAccountReader accountReader,
		                                IAdministratorReader administratorReader)
        {
            this.programCacheReader = programCacheReader;
            this.programReader = programReader;
            this.aggregateEventReader = aggregateEventReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
        }

        /// <summary>
        /// A null program from the reader comes back as null, because translation skips it.
        /// </summary>
        public async Task<ProgramModel> HandleAsync(ProgramGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var program = await programReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return await ApplyTranslationsAsync(program, query.Language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Only the items of this page are translated. The same PagedResult instance is returned,
        /// so its continuation token passes through unchanged.
        /// </summary>
        public async Task<PagedResult<ProgramModel>> HandleAsync(ProgramGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var programs = await programReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            return await ApplyTranslationsAsync(programs, query.Language, cancellationToken).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Hands the event reader a callback that loads the current program by id, together with
        /// the query, the ordering flag and the paging parameters. The events are not translated.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(ProgramGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            return
                await aggregateEventReader.GetAllAsync<ProgramModel>(() =>
                    programReader.HandleAsync(new ProgramGetByIdQuery
                                                {
                                                    Id = query.Id
                                                }, cancellationToken),
                        query,
                        query.OrderReversed,
                        query.PageParameters,
                        cancellationToken)
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the inner events query first, then passes that page to GetAllWithDetailsAsync along
        /// with the account and administrator readers.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ProgramGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var programs = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, programs, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ProgramModel> HandleAsync(ProgramGetByIdWithCacheQuery query,
	        CancellationToken cancellationToken = default)
        {
            var cachedProgram = await programCacheReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // The Json.NET round trip turns whatever the cache reader returns into a new
            // ProgramModel, so the translations written below change this copy and not the object
            // the cache reader handed back. A null cached value serializes to "null" and comes
            // back as null, which translation then returns untouched.
            var program = JsonConvert.DeserializeObject<ProgramModel>(JsonConvert.SerializeObject(cachedProgram));

            return await ApplyTranslationsAsync(program, query.Language, cancellationToken).ConfigureAwait(false);
        }

        public async Task<IEnumerable<ProgramModel>> HandleAsync(ProgramGetAllWithCacheQuery query,
	        CancellationToken cancellationToken = default)
        {
            var cachedPrograms = await programCacheReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // Same round trip for a list. The result is wrapped in a PagedResult with only Items
            // set, so the page translation can be reused, and only the items are returned.
            var programs = JsonConvert.DeserializeObject<IEnumerable<ProgramModel>>(JsonConvert.SerializeObject(cachedPrograms));

            var pagedResult = await ApplyTranslationsAsync(new PagedResult<ProgramModel>
            {
                Items = programs
            }, query.Language, cancellationToken).ConfigureAwait(false);

            return pagedResult.Items;
        }

        private async Task<ProgramModel> ApplyTranslationsAsync(ProgramModel program,
	        string language,
	        CancellationToken cancellationToken = default)
        {
            // With no language or "en", the stored English text is returned as it is.
            if (program == null || string.IsNullOrEmpty(language) || language == "en")
            {
                return program;
            }

            // The result of this lookup is discarded. The call is made before any translation is
            // requested, so whatever it does with an unknown language happens first.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            var nameKey = EnglishTextIdCalculator.GetProgramNameId(program);
            var descriptionKey = EnglishTextIdCalculator.GetProgramDescriptionId(program);

            var translationIds = new List<string> { nameKey, descriptionKey };

            // The translations are keyed by translation id. A key missing from the result leaves
            // that field in English; for example, if only the name key is found, only Name is
            // replaced.
            var translationsDictionary =
                (await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false))
                .ToDictionary(t => t.Id, t => t.Text);

            if (translationsDictionary.ContainsKey(nameKey))
            {
                program.Name = translationsDictionary[nameKey];
            }
            if (translationsDictionary.ContainsKey(descriptionKey))
            {
                program.Description = translationsDictionary[descriptionKey];
            }

            return program;
        }

        private async Task<PagedResult<ProgramModel>> ApplyTranslationsAsync(PagedResult<ProgramModel> programPagedResult, 
	        string language,
	        CancellationToken cancellationToken = default)
        {
            // An empty or null page, or an English or missing language, returns the page untouched
            // without any lookups.
            if (programPagedResult.Items == null || !programPagedResult.Items.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return programPagedResult;
            }

            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            // Two ids are collected per program, so a page of 10 programs sends 20 ids in a single
            // request.
            var translationIds = new List<string>();
            foreach (var program in programPagedResult.Items)
            {
                translationIds.Add(EnglishTextIdCalculator.GetProgramNameId(program));
                translationIds.Add(EnglishTextIdCalculator.GetProgramDescriptionId(program));
            }

            var translationsDictionary =
                (await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false))
                .ToDictionary(t => t.Id, t => t.Text);

            foreach (var program in programPagedResult.Items)
            {
                // Both keys are computed before either field of this program is overwritten, so
                // they come from the same model state as the keys collected in the first loop.
                var nameKey = EnglishTextIdCalculator.GetProgramNameId(program);
                var descriptionKey = EnglishTextIdCalculator.GetProgramDescriptionId(program);

                if (translationsDictionary.ContainsKey(nameKey))
                {
                    program.Name = translationsDictionary[nameKey];
                }
                if (translationsDictionary.ContainsKey(descriptionKey))
                {
                    program.Description = translationsDictionary[descriptionKey];
                }
            }

            return programPagedResult;
        }
        /// <summary>
        /// Requests every id at once with Paged set to false and returns the Items of that result.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, 
	        string language,
	        CancellationToken cancellationToken = default)
        {
			var translatedPagedResult = await textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            return translatedPagedResult.Items;
        }   
    }
}
