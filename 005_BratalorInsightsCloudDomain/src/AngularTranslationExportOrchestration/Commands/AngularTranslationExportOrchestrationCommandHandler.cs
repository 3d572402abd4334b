/*
 * Validates Angular translation export commands and passes them to a repository, and builds the
 * export's zip entries when a process-export command arrives. Creation accepts one program id,
 * lowercases the requested language ids and checks each through the language query handler.
 * Processing loads every Angular English text for the program once into a dictionary keyed by id.
 * For each language it then fetches the matching translations and turns each non-empty one into an
 * entry, with a directory and property path parsed out of the English text id. Entries for all
 * languages are written in one insert under the orchestration id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.EnglishText.Queries;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Insights.Cloud.Domain.Common;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands
{
    public class AngularTranslationExportOrchestrationCommandHandler : IAngularTranslationExportOrchestrationCommandHandler
    {
        private readonly IAngularTranslationExportOrchestrationRepository angularTranslationExportOrchestrationRepository;
        private readonly IAngularTranslationExportOrchestrationQueryHandler angularTranslationExportOrchestrationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IAngularTranslationExportOrchestrationFileRepository angularTranslationExportOrchestrationFileRepository;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;

        public AngularTranslationExportOrchestrationCommandHandler(IAngularTranslationExportOrchestrationRepository angularTranslationExportOrchestrationRepository, IAngularTranslationExportOrchestrationQueryHandler angularTranslationExportOrchestrationQueryHandler, ILanguageQueryHandler languageQueryHandler, IAngularTranslationExportOrchestrationFileRepository angularTranslationExportOrchestrationFileRepository, ITextTranslationQueryHandler textTranslationQueryHandler, IEnglishTextQueryHandler englishTextQueryHandler)
        {
            this.angularTranslationExportOrchestrationRepository = angularTranslationExportOrchestrationRepository;
            this.angularTranslationExportOrchestrationQueryHandler = angularTranslationExportOrchestrationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.angularTranslationExportOrchestrationFileRepository = angularTranslationExportOrchestrationFileRepository;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.englishTextQueryHandler = englishTextQueryHandler;
        }

        public async Task<AngularTranslationExportOrchestrationModel> HandleAsync(AngularTranslationExportOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationCreateRequest<AngularTranslationExportOrchestrationInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A null Request and a null Input both fail here, before any id is checked.
            if (command.Request?.Input == null) { throw new ArgumentNullException("Request"); }
            IdValidator.Validate(command.Request.Input.AngularProgramId, "AngularProgramId");
            // Only "customerportal" passes; any other id that cleared IdValidator is reported as
            // not found.
            if (command.Request.Input.AngularProgramId != "customerportal") { throw new ObjectNotFoundException(command.Request.Input.AngularProgramId + " not found in valid Angular Program Ids. Current valid Angular Program Ids include: customerportal"); }
            if (command.Request.Input.LanguageIds != null)
            {
                // Drops null and empty ids, lowercases the rest and writes the list back onto the
                // input, so the repository stores the normalized form. For example, ["FR", "",
                // "de"] becomes ["fr", "de"]. Duplicates are kept.
                command.Request.Input.LanguageIds = command.Request.Input.LanguageIds.Where(l => !string.IsNullOrEmpty(l)).Select(l => l.ToLowerInvariant()).ToList();
                foreach (string languageId in command.Request.Input.LanguageIds)
                {
                    // The returned language is discarded; the call matters only for how the
                    // handler responds to an id it cannot find. Languages are checked one at a
                    // time, all before CreateAsync, so a failure on any of them means nothing is
                    // created.
                    await this.languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = languageId }, cancellationToken).ConfigureAwait(false);
                }
            }

            // Receives the same input object, including the rewritten LanguageIds.
            return await this.angularTranslationExportOrchestrationRepository.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AngularTranslationExportOrchestrationModel> HandleAsync(AngularTranslationExportOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            // Rewind is handed straight to the repository with the caller's reason; no checks are
            // made here.
            return await this.angularTranslationExportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AngularTranslationExportOrchestrationModel> HandleAsync(AngularTranslationExportOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            // Termination, like rewind, is passed through with its reason and no checks.
            return await this.angularTranslationExportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Collects translated entries for every language in the input and stores them under the
        /// orchestration's id.
        /// </summary>
        public async Task HandleAsync(AngularTranslationExportOrchestrationCommand<AngularTranslationExportOrchestrationProcessExportRequest> command, CancellationToken cancellationToken = default)
        {
            AngularTranslationExportOrchestrationInputModel input = command.Request?.Input;
            if (input == null) { throw new ArgumentNullException("Input"); }

            IEnumerable<EnglishTextModel> englishTexts = await this.GetEnglishTextsAsync(input.AngularProgramId, cancellationToken).ConfigureAwait(false);
            // ToDictionary throws if two English texts share an id. A null query result becomes an
            // empty dictionary, so every language then yields no entries.
            Dictionary<string, EnglishTextModel> englishTextDictionary = englishTexts?.ToDictionary(x => x.Id);
            if (englishTextDictionary == null) { englishTextDictionary = new Dictionary<string, EnglishTextModel>(); }
            
            // One list gathers the entries of every language, in the order the languages are
            // listed.
            List<AngularTranslationExportZipEntryModel> zipEntries = new List<AngularTranslationExportZipEntryModel>();
            // A null language list, which creation accepts, is treated as no languages.
            foreach (string languageId in input.LanguageIds ?? Enumerable.Empty<string>())
            {
                IEnumerable<AngularTranslationExportZipEntryModel> entries = await this.GetAllEntriesForLanguageAsync(languageId, englishTextDictionary, cancellationToken).ConfigureAwait(false);
                if (entries != null) { zipEntries.AddRange(entries); }
            }

            // The insert runs even when no entries were found, so an export with nothing
            // translated still stores an empty set.
            await this.angularTranslationExportOrchestrationFileRepository.InsertAsync(command.Identifier.Id, zipEntries, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the entries for one language by matching its translations to the English texts by
        /// id.
        /// </summary>
        private async Task<IEnumerable<AngularTranslationExportZipEntryModel>> GetAllEntriesForLanguageAsync(string langaugeId, Dictionary<string, EnglishTextModel> englishTextDictionary, CancellationToken cancellationToken = default)
        {
            List<AngularTranslationExportZipEntryModel> entries = new List<AngularTranslationExportZipEntryModel>();
            // An empty dictionary returns at once, so the translation query never runs without
            // ids.
            if (englishTextDictionary == null || !englishTextDictionary.Any()) { return entries; }

            // Asks for this language's translations of exactly the English text ids in the
            // dictionary, unpaged, so one call returns them all.
            PagedResult<Bratalor.Insights.Cloud.Domain.TextTranslation.Models.TextTranslationModel> translations = await this.textTranslationQueryHandler.HandleAsync(new Bratalor.Insights.Cloud.Domain.TextTranslation.Queries.TextTranslationGetAllQuery { Language = langaugeId, Ids = englishTextDictionary.Keys.ToList(), Paged = false }, cancellationToken).ConfigureAwait(false);
            Dictionary<string, Bratalor.Insights.Cloud.Domain.TextTranslation.Models.TextTranslationModel> translationDictionary;
            if( translations?.Items != null && translations.Items.Any())
            {
                // Keyed by translation Id, which the loop below matches against English text ids;
                // duplicate ids would throw here.
                translationDictionary = translations.Items.ToDictionary(i => i.Id);
            }
            else
            {
                translationDictionary = new Dictionary<string, Domain.TextTranslation.Models.TextTranslationModel>();
            }

            foreach(EnglishTextModel englishText in englishTextDictionary.Values)
            {
                Bratalor.Insights.Cloud.Domain.TextTranslation.Models.TextTranslationModel translation = translationDictionary.ContainsKey(englishText.Id) ? translationDictionary[englishText.Id] : null;
                // Missing translations and those with null or empty Text are skipped, so a
                // language exports only strings that are translated. Ids are parsed only for these
                // entries, so a malformed id throws only when its text has a translation.
                if( !string.IsNullOrEmpty( translation?.Text ) ) { entries.Add(new AngularTranslationExportZipEntryModel { Directory = this.GetDirectoryFromEnglishTextId(englishText.Id), PropertyPath = this.GetPropertyPathFromEnglishTextId(englishText.Id), Value = translation.Text, LanguageId = langaugeId }); }
            }

            return entries;
        }

        /// <summary>
        /// Returns the decoded sixth dot-separated segment. For example,
        /// "angularprograms.a.b.c.d.e" yields IdEncoder.Decode("e").
        /// </summary>
        private string GetPropertyPathFromEnglishTextId(string englishTextId)
        {
            RequiredStringValidator.Validate(englishTextId, "englishTextId");
            // RemoveEmptyEntries makes consecutive dots count as one separator, so "a..b" is two
            // parts, not three.
            string[] split = englishTextId.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 6) { throw new ArgumentException("English Text Id for Angular must have 6 parts seperated by ."); }
            if (split[0] != "angularprograms") { throw new ArgumentException("English Text Id for Angular must start with angularprograms."); }
            return IdEncoder.Decode(split[5]);
        }

        /// <summary>
        /// Uses the same checks as the property path but returns the decoded fourth segment; for
        /// "angularprograms.a.b.c.d.e" that is IdEncoder.Decode("c").
        /// </summary>
        private string GetDirectoryFromEnglishTextId(string englishTextId)
        {
            RequiredStringValidator.Validate(englishTextId, "englishTextId");
            string[] split = englishTextId.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 6) { throw new ArgumentException("English Text Id for Angular must have 6 parts seperated by ."); }
            if (split[0] != "angularprograms") { throw new ArgumentException("English Text Id for Angular must start with angularprograms."); }
            return IdEncoder.Decode(split[3]);
        }

        private async Task<IEnumerable<EnglishTextModel>> GetEnglishTextsAsync(string angularProgramId, CancellationToken cancellationToken = default)
        {
            // Unpaged, so all Angular-type texts for the program come back in a single result.
            EnglishTextGetAllQuery englishTextQuery = new EnglishTextGetAllQuery { Paged = false, Types = new[] { EnglishTextTypeEnum.Angular }, AngularProgramId = angularProgramId };
            PagedResult<EnglishTextModel> englishTexts = await this.englishTextQueryHandler.HandleAsync(englishTextQuery, cancellationToken).ConfigureAwait(false);
            // A null result yields null, which the export handler turns into an empty dictionary.
            return englishTexts?.Items;
        }
    }
}
