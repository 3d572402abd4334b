/*
 * Imports translated XLIFF files in two phases. Creation buffers the uploaded stream, reads and
 * checks its target language, stores the bytes under a new file id, and creates the run with that
 * language and file id. Processing later reads those bytes back by file id and parses every entry.
 * It then adds or changes one text translation per entry through the text translation command
 * handler, counting each outcome. Rewind and terminate pass straight to the run repository.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands;

/// <summary>
/// Imports a translated XLIFF file, the reverse of the text translation export: each target
/// becomes the stored, reviewed translation of its English text.
/// </summary>
public class TextTranslationImportOrchestrationCommandHandler : ITextTranslationImportOrchestrationCommandHandler
{
    private readonly ITextTranslationImportOrchestrationRepository textTranslationImportOrchestrationRepository;
    /// <summary>
    /// Writes the uploaded bytes at creation; the reader below returns them during processing.
    /// </summary>
    private readonly ITextTranslationImportOrchestrationLocalizationFileRepository localizationFileRepository;
    private readonly ITextTranslationImportOrchestrationLocalizationFileReader localizationFileReader;
    /// <summary>
    /// Parses each file twice: once for the target language at creation, and once in full during
    /// processing.
    /// </summary>
    private readonly IXliffReader xliffReader;
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly IEnglishTextQueryHandler englishTextQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
    private readonly ITextTranslationCommandHandler textTranslationCommandHandler;

    public TextTranslationImportOrchestrationCommandHandler(ITextTranslationImportOrchestrationRepository textTranslationImportOrchestrationRepository,
        ITextTranslationImportOrchestrationLocalizationFileRepository localizationFileRepository, ITextTranslationImportOrchestrationLocalizationFileReader localizationFileReader,
        IXliffReader xliffReader, ILanguageQueryHandler languageQueryHandler, IEnglishTextQueryHandler englishTextQueryHandler,
        ITextTranslationQueryHandler textTranslationQueryHandler, ITextTranslationCommandHandler textTranslationCommandHandler)
    {
        this.textTranslationImportOrchestrationRepository = textTranslationImportOrchestrationRepository;
        this.localizationFileRepository = localizationFileRepository;
        this.localizationFileReader = localizationFileReader;
        this.xliffReader = xliffReader;
        this.languageQueryHandler = languageQueryHandler;
        this.englishTextQueryHandler = englishTextQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
        this.textTranslationCommandHandler = textTranslationCommandHandler;
    }

    /// <summary>
    /// The file's target language must be a known language; the file is stored under a new id
    /// before the run is created, so processing reads it by that id.
    /// </summary>
    public async Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationCreateRequest<TextTranslationImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
    {
        // Fails when the request, input, file or stream is missing, before anything is read.
        _ = command.Request?.Input?.File?.Stream ?? throw new ArgumentNullException("File");

        // The stream is copied into bytes so the same content can be parsed for its language and
        // then stored.
        using var buffer = new MemoryStream();
        await command.Request.Input.File.Stream.CopyToAsync(buffer, cancellationToken).ConfigureAwait(false);
        var bytes = buffer.ToArray();

        // A separate MemoryStream is used for parsing, and the byte array is kept for the store
        // call.
        var language = xliffReader.ReadTargetLanguage(new MemoryStream(bytes));
        RequiredStringValidator.Validate(language, "TargetLanguage");
        // Lowercased, so a file targeting FR is checked and stored as fr.
        language = language.ToLowerInvariant();
        // The result is discarded; this call serves only as the check that the language exists.
        await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

        // The file id comes from GuidId.GetNewId and is separate from the run's identifier.
        var input = new TextTranslationImportOrchestrationInputModel { Language = language, FileId = GuidId.GetNewId() };
        // Stored before the run is created, so a failed store leaves no run behind.
        await localizationFileRepository.InsertAsync(input.FileId, bytes, cancellationToken).ConfigureAwait(false);

        return await textTranslationImportOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Entries without a target, or whose English text no longer exists, are skipped; an
    /// unchanged translation is skipped too, so a re-import writes nothing.
    /// </summary>
    public async Task<TextTranslationImportOrchestrationProgressModel> HandleAsync(TextTranslationImportOrchestrationCommand<TextTranslationImportOrchestrationProcessImportRequest> command, CancellationToken cancellationToken = default)
    {
        var input = command.Request?.Input ?? throw new ArgumentNullException("Input");
        var result = new TextTranslationImportOrchestrationProgressModel();

        // Reads the bytes stored at creation under the same file id.
        var bytes = await localizationFileReader.GetAsByteArrayAsync(input.FileId, cancellationToken).ConfigureAwait(false);
        var file = xliffReader.ReadAsXliffFileModel(new MemoryStream(bytes));

        // A file with no Translations list is processed as empty and returns all-zero counts.
        foreach (var entry in file.Translations ?? Enumerable.Empty<Common.Models.XliffFileTranslationModel>())
        {
            // Each entry adds to Total and to exactly one of Skipped, Added or Updated, so Total
            // equals their sum; for example, 10 entries with 2 skipped and 3 added leave 5
            // updated.
            result.Total++;
            // The checks run in order, so the English text lookup only happens for entries that
            // have both an id and a target.
            if (string.IsNullOrEmpty(entry.Id) || string.IsNullOrEmpty(entry.Target) || !await EnglishTextExistsAsync(entry.Id, cancellationToken).ConfigureAwait(false))
            {
                result.Skipped++;
                continue;
            }

            // Null here means no translation exists yet for this language and text.
            var existing = await GetTranslationAsync(input.Language, entry.Id, cancellationToken).ConfigureAwait(false);
            if (existing == null)
            {
                // Imported text is saved as neither machine-translated nor needing review, with
                // the entry's Translate value.
                await textTranslationCommandHandler.HandleAsync(new TextTranslationCommand<TextTranslationAddRequest>(new TextTranslationIdentifier(input.Language, entry.Id),
                    new TextTranslationAddRequest { Text = entry.Target, Translate = entry.Translate, IsMachineTranslation = false, NeedsReview = false }), cancellationToken).ConfigureAwait(false);
                result.Added++;
            }
            else if (existing.Text != entry.Target || existing.IsMachineTranslation || existing.NeedsReview || existing.Translate != entry.Translate)
            {
                // The existing ETag is passed so the change applies to the version just read.
                await textTranslationCommandHandler.HandleAsync(new TextTranslationCommand<TextTranslationChangeRequest>(new TextTranslationIdentifier(input.Language, entry.Id, existing.ETag),
                    new TextTranslationChangeRequest { Text = entry.Target, Translate = entry.Translate, IsMachineTranslation = false, NeedsReview = false }), cancellationToken).ConfigureAwait(false);
                result.Updated++;
            }
            else
            {
                // Text and flags are identical, so nothing is written.
                result.Skipped++;
            }
        }

        return result;
    }

    /// <summary>
    /// Both rewind and terminate pass the identifier and reason straight to the repository.
    /// </summary>
    public async Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
    {
        return await textTranslationImportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    public async Task<TextTranslationImportOrchestrationModel> HandleAsync(TextTranslationImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
    {
        return await textTranslationImportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// A not-found exception means false; any other exception propagates and stops processing.
    /// </summary>
    private async Task<bool> EnglishTextExistsAsync(string id, CancellationToken cancellationToken)
    {
        try
        {
            await englishTextQueryHandler.HandleAsync(new EnglishTextGetByIdQuery { Id = id }, cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (ObjectNotFoundException)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns null instead of throwing when the translation is not found, so the caller can choose
    /// between add and change.
    /// </summary>
    private async Task<TextTranslationModel> GetTranslationAsync(string language, string id, CancellationToken cancellationToken)
    {
        try
        {
            return await textTranslationQueryHandler.HandleAsync(new TextTranslationGetByIdQuery { Language = language, Id = id }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            return null;
        }
    }
}
