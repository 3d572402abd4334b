/*
 * Runs the export of the app's texts in one language as an orchestration. Create lower-cases the
 * language id, confirms the language exists and registers the run. The process step reads every
 * English text of the App type in one unpaged query, fetches their translations into the chosen
 * language, and stores a key-to-text map under the run's id. Rewind and terminate pass the run
 * identifier and reason to the repository.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands
{
    /// <summary>
    /// Exports the app's texts in one language as resource entries, the reverse of the app
    /// translation import.
    /// </summary>
    public class AppTranslationExportOrchestrationCommandHandler : IAppTranslationExportOrchestrationCommandHandler
    {
        // App texts are stored under this prefix plus the resource key, as the import writes them.
        private const string AppResourcesPrefix = "appresources.";
        /// <summary>
        /// Two stores: one for the run itself, and one for the entries the process step writes.
        /// </summary>
        private readonly IAppTranslationExportOrchestrationRepository appTranslationExportOrchestrationRepository;
        private readonly IAppTranslationExportOrchestrationFileRepository appTranslationExportOrchestrationFileRepository;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;

        public AppTranslationExportOrchestrationCommandHandler(IAppTranslationExportOrchestrationRepository appTranslationExportOrchestrationRepository,
            IAppTranslationExportOrchestrationFileRepository appTranslationExportOrchestrationFileRepository, ILanguageQueryHandler languageQueryHandler,
            IEnglishTextQueryHandler englishTextQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler)
        {
            this.appTranslationExportOrchestrationRepository = appTranslationExportOrchestrationRepository;
            this.appTranslationExportOrchestrationFileRepository = appTranslationExportOrchestrationFileRepository;
            this.languageQueryHandler = languageQueryHandler;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
        }

        public async Task<AppTranslationExportOrchestrationModel> HandleAsync(AppTranslationExportOrchestrationCommand<OrchestrationCreateRequest<AppTranslationExportOrchestrationInputModel>> command, CancellationToken cancellationToken = default)
        {
            // Both a null request and a null input end in the same exception, named "Input".
            _ = command.Request?.Input ?? throw new ArgumentNullException("Input");

            // The language is stored in one form and must exist before the run is created.
            RequiredStringValidator.Validate(command.Request.Input.LanguageId, nameof(command.Request.Input.LanguageId));
            // For example, "DE" is stored as "de", so the lookup, the stored run and the later
            // translation query all use the same form.
            command.Request.Input.LanguageId = command.Request.Input.LanguageId.ToLowerInvariant();
            // The result is discarded; only an exception from the lookup stops the run from being
            // created.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = command.Request.Input.LanguageId }, cancellationToken).ConfigureAwait(false);

            return await appTranslationExportOrchestrationRepository.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes one entry per app text, keyed without the prefix: the translation where one
        /// exists, else the English text, so the app never lacks a key.
        /// </summary>
        public async Task HandleAsync(AppTranslationExportOrchestrationCommand<AppTranslationExportOrchestrationProcessExportRequest> command, CancellationToken cancellationToken = default)
        {
            // The process step reads its language from the request's input, not from the run
            // store.
            var input = command.Request?.Input ?? throw new ArgumentNullException("Input");

            // Paged = false fetches all App texts in one call; a null Items becomes an empty list.
            var englishTexts = (await englishTextQueryHandler.HandleAsync(new EnglishTextGetAllQuery { Types = new[] { EnglishTextTypeEnum.App }, Paged = false }, cancellationToken).ConfigureAwait(false)).Items?.ToList()
                ?? new List<EnglishTextModel>();
            // Translations are looked up by the English text ids and keyed by id; ToDictionary
            // throws if two translations share an id, and a null result becomes an empty map.
            var translations = (await textTranslationQueryHandler.GetTranslationsAsync(englishTexts.Select(e => e.Id).ToList(), input.LanguageId, cancellationToken).ConfigureAwait(false))
                ?.ToDictionary(t => t.Id, t => t.Text) ?? new Dictionary<string, string>();

            var entries = new Dictionary<string, string>();
            // Texts whose id lacks the prefix are skipped, though their translations were fetched
            // above.
            foreach (var englishText in englishTexts.Where(e => e.Id.StartsWith(AppResourcesPrefix)))
            {
                // For example, "appresources.save" becomes key "save" and gets its translation if
                // one came back, else its English text.
                entries[englishText.Id.Substring(AppResourcesPrefix.Length)] = translations.TryGetValue(englishText.Id, out var text) ? text : englishText.Text;
            }

            // The entries are stored under the run's id, so each run has its own export.
            await appTranslationExportOrchestrationFileRepository.InsertAsync(command.Identifier.Id, entries, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AppTranslationExportOrchestrationModel> HandleAsync(AppTranslationExportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            // The identifier and reason go to the repository unchanged.
            return await appTranslationExportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AppTranslationExportOrchestrationModel> HandleAsync(AppTranslationExportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await appTranslationExportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }
    }
}
