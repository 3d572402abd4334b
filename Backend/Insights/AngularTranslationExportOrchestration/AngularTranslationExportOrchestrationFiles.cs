/*
 * Packs translation export entries into a zip with one JSON file per group and stores it as a
 * blob. The reader returns the stored bytes from the same blob path. InsertAsync must finish for
 * an id before GetAsByteArrayAsync can find anything under it.
 */
using System.IO.Compression;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend.Insights.AngularTranslationExportOrchestration;

/// <summary>The export as a zip: one JSON file per directory and language ({Directory}/{LanguageId}.json), each text under its property path.</summary>
public class AngularTranslationExportOrchestrationFileRepository : IAngularTranslationExportOrchestrationFileRepository
{
    private readonly InsightsBlobs blobs;

    public AngularTranslationExportOrchestrationFileRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    public Task InsertAsync(string id, IEnumerable<AngularTranslationExportZipEntryModel> entries, CancellationToken cancellationToken = default)
    {
        // The archive writes into this memory stream. Its bytes are copied out only after the
        // archive block below has closed.
        using var zipStream = new MemoryStream();
        // leaveOpen is true so the memory stream survives when the archive is disposed. Disposing
        // the archive writes the zip's central directory, so ToArray must run after this block
        // ends, or the bytes would not be a readable zip.
        using (var zip = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
        {
            // Entries are grouped by their target path. For example, Directory "app/home" with
            // LanguageId "fr" goes to "app/home/fr.json". If there are no entries, the blob still
            // holds a valid zip with no files.
            foreach (var file in entries.GroupBy(e => $"{e.Directory}/{e.LanguageId}.json"))
            {
                // Ordinal sorting keeps the key order the same on every export. Each PropertyPath
                // becomes one flat property name, so "menu.title" is a key in its own right, not a
                // nested object.
                var json = new JObject(file.OrderBy(e => e.PropertyPath, StringComparer.Ordinal).Select(e => new JProperty(e.PropertyPath, e.Value)));
                // Disposing the writer flushes the text and closes the entry stream before the
                // next entry is created. A ZipArchive in Create mode allows only one open entry
                // stream at a time.
                using var writer = new StreamWriter(zip.CreateEntry(file.Key).Open());
                writer.Write(json.ToString(Formatting.Indented));
            }
        }

        // The blob key is "angulartranslationexports/{id}.zip". The reader below must build the
        // same key.
        blobs.Put($"angulartranslationexports/{id}.zip", zipStream.ToArray());
        return Task.CompletedTask;
    }
}

public class AngularTranslationExportOrchestrationFileReader : IAngularTranslationExportOrchestrationFileReader
{
    private readonly InsightsBlobs blobs;

    public AngularTranslationExportOrchestrationFileReader(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// The bytes are read from the key InsertAsync wrote.
    /// </summary>
    public Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default) => Task.FromResult(blobs.Get($"angulartranslationexports/{id}.zip"));
}
