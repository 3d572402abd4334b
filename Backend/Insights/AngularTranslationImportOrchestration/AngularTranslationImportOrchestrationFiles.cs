/*
 * Stores uploaded Angular translation files as blobs. The reader turns a stored zip into a flat
 * map from text key to English text. Both sides use the key "angulartranslationimports/{id}", so a
 * file must be inserted before GetAsync can read it.
 */
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Newtonsoft.Json.Linq;

namespace Backend.Insights.AngularTranslationImportOrchestration;

public class AngularTranslationImportOrchestrationFileRepository : IAngularTranslationImportOrchestrationFileRepository
{
    private readonly InsightsBlobs blobs;

    public AngularTranslationImportOrchestrationFileRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// The stream is read fully into memory first. The byte overload then does the storing, so both
    /// overloads end up with the same blob.
    /// </summary>
    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default) => InsertAsync(id, InsightsBlobs.Read(stream), cancellationToken);

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        // The key has no extension. GetAsync builds exactly this key from the file id.
        blobs.Put($"angulartranslationimports/{id}", bytes);
        return Task.CompletedTask;
    }
}

/// <summary>
/// The uploaded zip (the create step takes only .zip files) of the Angular program's English files, one per directory
/// ({Directory}/en.json, as the export writes each language): each text keyed "directories.{directory}.keys.{path}",
/// both parts encoded, the form of the Angular English text ids after "angularprograms.{program}.".
/// </summary>
public class AngularTranslationImportOrchestrationFileReader : IAngularTranslationImportOrchestrationFileReader
{
    private readonly InsightsBlobs blobs;

    public AngularTranslationImportOrchestrationFileReader(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// Walks every en.json entry and adds one map item for each string value. Encoded directory and
    /// property paths form the keys.
    /// </summary>
    public Task<Dictionary<string, string>> GetAsync(string fileId, CancellationToken cancellationToken = default)
    {
        // Assigning through the indexer means a key seen twice keeps the last value read, where
        // Add would throw.
        var texts = new Dictionary<string, string>();
        try
        {
            // A ZipArchive built from only a stream opens in Read mode. The memory stream is
            // released when the archive is disposed.
            using var zip = new System.IO.Compression.ZipArchive(new MemoryStream(blobs.Get($"angulartranslationimports/{fileId}")));
            // The name test ignores case and directory depth. For example, "app/home/EN.json"
            // matches, but "fr.json" and "en.json.bak" do not.
            foreach (var entry in zip.Entries.Where(e => e.Name.Equals("en.json", StringComparison.OrdinalIgnoreCase)))
            {
                // For "app/home/en.json" the directory is "app/home". An entry at the zip's root
                // yields an empty directory. Backslashes are turned into slashes so the same
                // folder gives the same key whichever separator the platform returns.
                var directory = IdEncoder.Encode(Path.GetDirectoryName(entry.FullName)?.Replace('\\', '/') ?? string.Empty);
                using var reader = new StreamReader(entry.Open());
                // Only string leaves are kept; numbers, booleans and nulls are skipped. The key
                // path joins the names of the enclosing properties from outermost to innermost.
                // For example, {"home":{"title":"Hi"}} gives "home.title". Array positions add
                // nothing, so strings in one array share a key, and the last one read is the one
                // kept.
                foreach (var value in JObject.Parse(reader.ReadToEnd()).Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String))
                    texts[$"directories.{directory}.keys.{IdEncoder.Encode(string.Join(".", value.Ancestors().OfType<JProperty>().Reverse().Select(p => p.Name)))}"] = (string)value;
            }
        }
        catch (Exception e) when (e is InvalidDataException or Newtonsoft.Json.JsonReaderException)
        {
            // Both a broken zip and unreadable JSON become an ArgumentException, with the original
            // error as its inner exception. Any other exception passes through unchanged.
            throw new ArgumentException("The translation file is not a zip of JSON files.", e);
        }

        return Task.FromResult(texts);
    }
}
