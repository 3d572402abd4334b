/*
 * Turns an uploaded XLIFF document into an import run, and later applies that run to the stored
 * text translations. Creating a run buffers the upload and reads and checks the target language
 * from the first file element. It then stores the bytes under a fresh file id and only after that
 * creates the run, so no run is created unless its file was stored. A process step fetches those
 * bytes by FileId and parses them again with the same ReadFile helper. It adds or changes one text
 * translation per usable unit and counts each outcome. Rewind and terminate go straight to the run
 * repository.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands
{
    /// <summary>
    /// Imports a translated XLIFF file (as the export orchestration writes it): each unit with a target becomes the
    /// text translation of that id in the file's target language.
    /// </summary>
    public class TextTranslationImportOrchestrationCommandHandler : ITextTranslationImportOrchestrationCommandHandler
    {
        /// <summary>
        /// The run repository owns the run lifecycle; the file repository stores the uploaded bytes
        /// at creation, and the file reader hands them back to process steps by the same FileId.
        /// </summary>
        private readonly ITextTranslationImportOrchestrationRepository textTranslationImportOrchestrationRepository;
        private readonly ITextTranslationImportOrchestrationLocalizationFileRepository textTranslationImportOrchestrationLocalizationFileRepository;
        private readonly ITextTranslationImportOrchestrationLocalizationFileReader textTranslationImportOrchestrationLocalizationFileReader;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ITextTranslationCommandHandler textTranslationCommandHandler;

        public TextTranslationImportOrchestrationCommandHandler(
            ITextTranslationImportOrchestrationRepository textTranslationImportOrchestrationRepository,
            ITextTranslationImportOrchestrationLocalizationFileRepository textTranslationImportOrchestrationLocalizationFileRepository,
            ITextTranslationImportOrchestrationLocalizationFileReader textTranslationImportOrchestrationLocalizationFileReader,
            ILanguageQueryHandler languageQueryHandler,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            ITextTranslationCommandHandler textTranslationCommandHandler)
        {
            this.textTranslationImportOrchestrationRepository = textTranslationImportOrchestrationRepository;
            this.textTranslationImportOrchestrationLocalizationFileRepository = textTranslationImportOrchestrationLocalizationFileRepository;
            this.textTranslationImportOrchestrationLocalizationFileReader = textTranslationImportOrchestrationLocalizationFileReader;
            this.languageQueryHandler = languageQueryHandler;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.textTranslationCommandHandler = textTranslationCommandHandler;
        }

        public async Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationCreateRequest<TextTranslationImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            // Any null link from Request down to Stream throws, and nameof yields just "File" as
            // the parameter name.
            if (command.Request?.Input?.File?.Stream == null) throw new ArgumentNullException(nameof(command.Request.Input.File));

            // The upload is copied into memory because its bytes are needed twice: parsed here for
            // the language, then stored unchanged.
            using var memory = new MemoryStream();
            await command.Request.Input.File.Stream.CopyToAsync(memory, cancellationToken).ConfigureAwait(false);
            var bytes = memory.ToArray();

            // The language comes from the file's target-language and must be a known language.
            var language = ReadFile(bytes).Attribute("target-language")?.Value?.ToLowerInvariant();
            // A missing target-language attribute reaches the validator as null; lowercasing makes
            // "DE" and "de" the same language id.
            RequiredStringValidator.Validate(language, "target-language");
            // The returned language is discarded and the query serves only as a check; it is
            // awaited before anything is written, so if it throws, neither the file nor the run is
            // stored.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            // The language is kept with the run so process steps need not read it from the file
            // again; each create gets a new file id, so uploading the same file twice stores two
            // copies.
            var input = new TextTranslationImportOrchestrationInputModel { Language = language, FileId = GuidId.GetNewId() };
            await textTranslationImportOrchestrationLocalizationFileRepository.InsertAsync(input.FileId, bytes, cancellationToken).ConfigureAwait(false);
            return await textTranslationImportOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
        }

        public async Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await textTranslationImportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await textTranslationImportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Counts cover this call only: every trans-unit adds one to Total and exactly one to
        /// Added, Updated or Skipped, so Total equals their sum once the loop completes.
        /// </summary>
        public async Task<TextTranslationImportOrchestrationProgressModel> HandleAsync(TextTranslationImportOrchestrationCommand<TextTranslationImportOrchestrationProcessImportRequest> command, CancellationToken cancellationToken = default)
        {
            // A null Request or Input throws with "Input" as the parameter name.
            var input = command.Request?.Input ?? throw new ArgumentNullException(nameof(command.Request.Input));
            var progress = new TextTranslationImportOrchestrationProgressModel();
            // These are the bytes stored when the run was created, found by its FileId.
            var bytes = await textTranslationImportOrchestrationLocalizationFileReader.GetAsByteArrayAsync(input.FileId, cancellationToken).ConfigureAwait(false);

            // Matching on LocalName finds units whatever XML namespace the file uses; only units
            // under the first file element are visited.
            foreach (var unit in ReadFile(bytes).Descendants().Where(e => e.Name.LocalName == "trans-unit"))
            {
                progress.Total++;
                var id = unit.Attribute("id")?.Value;
                // Value joins the text of every node inside the first target element, so inline
                // markup is flattened into plain text.
                var text = unit.Elements().FirstOrDefault(e => e.Name.LocalName == "target")?.Value;
                // Units without an id or a translated text are left as they are.
                if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(text))
                {
                    progress.Skipped++;
                    continue;
                }

                // A not-found answer leaves current null and leads to an add; any other exception
                // from the query ends the whole step.
                TextTranslation.Models.TextTranslationModel current = null;
                try
                {
                    current = await textTranslationQueryHandler.HandleAsync(new TextTranslationGetByIdQuery { Language = input.Language, Id = id }, cancellationToken).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                }

                if (current == null)
                {
                    // No ETag is passed because nothing is stored yet; imported text is marked as
                    // not machine-translated.
                    await textTranslationCommandHandler.HandleAsync(new TextTranslationCommand<TextTranslationAddRequest>(new TextTranslationIdentifier(input.Language, id), new TextTranslationAddRequest { Text = text, IsMachineTranslation = false }), cancellationToken).ConfigureAwait(false);
                    progress.Added++;
                }
                else if (current.Text != text || current.IsMachineTranslation)
                {
                    // An update happens when the text differs by ordinal comparison or the stored
                    // text was a machine translation. Stored "Hallo" marked machine plus file
                    // "Hallo" gives an update that clears the flag, while the same pair marked
                    // human is skipped. The ETag just read is passed on, so the change names the
                    // version that was compared.
                    await textTranslationCommandHandler.HandleAsync(new TextTranslationCommand<TextTranslationChangeRequest>(new TextTranslationIdentifier(input.Language, id, current.ETag), new TextTranslationChangeRequest { Text = text, IsMachineTranslation = false }), cancellationToken).ConfigureAwait(false);
                    progress.Updated++;
                }
                else
                {
                    // The same text is already stored as a human translation, so nothing is
                    // written.
                    progress.Skipped++;
                }
            }

            return progress;
        }

        /// <summary>
        /// Returns the first element, in document order and at any depth, whose local name is file.
        /// Malformed or empty input throws from XDocument.Load.
        /// </summary>
        private static XElement ReadFile(byte[] bytes)
        {
            using var stream = new MemoryStream(bytes);
            var document = XDocument.Load(stream);
            return document.Descendants().FirstOrDefault(e => e.Name.LocalName == "file")
                ?? throw new ArgumentException("The file is not an XLIFF file: it has no file element.");
        }
    }
}
