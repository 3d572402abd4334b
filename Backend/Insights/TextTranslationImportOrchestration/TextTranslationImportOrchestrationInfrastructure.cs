/*
 * Holds the storage side of importing text translations. Orchestration state goes through an
 * OrchestrationRepository and an InsightsOrchestrationReader over InsightsStore, both with no
 * members of their own. Uploaded localization files are kept in InsightsBlobs under the
 * TextTranslationImportOrchestrationLocalization/ prefix, one blob per id; they are accepted as a
 * stream or as bytes and handed back as bytes. The layout matches the export side except for the
 * prefix, which keeps import and export files under separate keys.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.TextTranslationImportOrchestration;

public class TextTranslationImportOrchestrationRepository : OrchestrationRepository<TextTranslationImportOrchestrationIdentifier, TextTranslationImportOrchestrationModel>, ITextTranslationImportOrchestrationRepository
{
    public TextTranslationImportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class TextTranslationImportOrchestrationReader : InsightsOrchestrationReader<TextTranslationImportOrchestrationIdentifier, TextTranslationImportOrchestrationModel>, ITextTranslationImportOrchestrationReader
{
    public TextTranslationImportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// One class serves both the writing and the reading interface. The key built from the prefix and
/// the id is the only link between a stored file and a later read of it.
/// </summary>
public class TextTranslationImportOrchestrationLocalizationFileRepository : ITextTranslationImportOrchestrationLocalizationFileRepository, ITextTranslationImportOrchestrationLocalizationFileReader
{
    private readonly InsightsBlobs files;

    public TextTranslationImportOrchestrationLocalizationFileRepository(InsightsBlobs files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default) {
        // Reads the stream into a byte array through InsightsBlobs.Read and stores it under the
        // same key the byte-array overload uses.
        files.Put($"TextTranslationImportOrchestrationLocalization/{id}", InsightsBlobs.Read(stream));
        return Task.CompletedTask;
    }

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put($"TextTranslationImportOrchestrationLocalization/{id}", bytes);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reads from the same prefix as both InsertAsync overloads, so the id must be passed exactly
    /// as it was when stored.
    /// </summary>
    public Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default) => Task.FromResult(files.Get($"TextTranslationImportOrchestrationLocalization/{id}"));
}
