/*
 * Holds file blobs in one process-wide dictionary keyed by container and id, so nothing outlives
 * the process. The Resx helpers turn key-to-text dictionaries into .resx bytes and back. Each
 * orchestration repository fixes its own container name and shares one LucidFiles instance. Some
 * repositories store raw bytes or streams and hand bytes back, while others parse or write .resx
 * on the way. Favorite client orders are kept per account in a separate dictionary.
 */
using System.Collections.Concurrent;
using System.Xml.Linq;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Backend.Lucid.Common;

/// <summary>Lucid's file blobs, in memory, by container and id.</summary>
public class LucidFiles
{
    /// <summary>
    /// The key is the container and id joined by a slash; a later Put with the same pair replaces
    /// the earlier bytes.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte[]> files = new();

    /// <summary>
    /// The array itself is stored rather than a copy, so a caller that changes it afterwards
    /// changes the stored file.
    /// </summary>
    public void Put(string container, string id, byte[] bytes) => files[$"{container}/{id}"] = bytes;

    /// <summary>
    /// The stream is read from its current position to its end and is not disposed here; the caller
    /// still owns it.
    /// </summary>
    public void Put(string container, string id, Stream stream)
    {
        using var copy = new MemoryStream();
        stream.CopyTo(copy);
        Put(container, id, copy.ToArray());
    }

    /// <summary>
    /// An unknown container and id pair throws ObjectNotFoundException naming both, rather than
    /// returning null.
    /// </summary>
    public byte[] Get(string container, string id) =>
        files.TryGetValue($"{container}/{id}", out var bytes) ? bytes : throw new ObjectNotFoundException($"File {container}/{id} was not found.");
}

/// <summary>The app's texts travel as .resx: a data element per key, its value the text.</summary>
public static class Resx
{
    /// <summary>
    /// Only data elements with no type attribute are read as texts, and a missing value element
    /// reads as an empty string. For example, a data element named Hello whose value is Hi gives
    /// the entry Hello → Hi. Two data elements with the same name make ToDictionary throw.
    /// </summary>
    public static Dictionary<string, string> Read(byte[] bytes)
    {
        using var stream = new MemoryStream(bytes);
        return XDocument.Load(stream).Root!.Elements("data")
            .Where(d => d.Attribute("type") == null)
            .ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value") ?? string.Empty);
    }

    /// <summary>
    /// Writes the two resheader entries and then one data element per key, sorted by ordinal
    /// comparison so the same dictionary always gives the same element order. For example, keys b,
    /// B and a come out as B, a, b, because uppercase letters sort before lowercase ones. A null
    /// value becomes an empty value element, which Read returns as an empty string.
    /// </summary>
    public static byte[] Write(Dictionary<string, string> entries)
    {
        // The predefined xml namespace makes the attribute serialize as xml:space, so leading and
        // trailing spaces in a text survive the round trip.
        XNamespace xml = XNamespace.Xml;
        var document = new XDocument(new XElement("root",
            new XElement("resheader", new XAttribute("name", "resmimetype"), new XElement("value", "text/microsoft-resx")),
            new XElement("resheader", new XAttribute("name", "version"), new XElement("value", "2.0")),
            entries.OrderBy(e => e.Key, StringComparer.Ordinal).Select(e => new XElement("data",
                new XAttribute("name", e.Key), new XAttribute(xml + "space", "preserve"), new XElement("value", e.Value)))));
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }
}

/// <summary>
/// Exports are written from a dictionary as .resx, but they are read back as raw bytes, so callers
/// get the finished file and not the entries.
/// </summary>
public class AppTranslationExportOrchestrationFileRepository : IAppTranslationExportOrchestrationFileRepository, IAppTranslationExportOrchestrationFileReader
{
    private readonly LucidFiles files;

    public AppTranslationExportOrchestrationFileRepository(LucidFiles files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Dictionary<string, string> entries, CancellationToken cancellationToken = default)
    {
        files.Put("apptranslationexports", id, Resx.Write(entries));
        return Task.CompletedTask;
    }

    public Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default) => Task.FromResult(files.Get("apptranslationexports", id));
}

/// <summary>
/// Uploads are stored exactly as received, and GetAsync parses them as .resx. A file that is not
/// valid XML therefore fails only when it is read, not when it is inserted.
/// </summary>
public class AppTranslationImportOrchestrationFileRepository : IAppTranslationImportOrchestrationFileRepository, IAppTranslationImportOrchestrationFileReader
{
    private readonly LucidFiles files;

    public AppTranslationImportOrchestrationFileRepository(LucidFiles files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default)
    {
        files.Put("apptranslationimports", id, stream);
        return Task.CompletedTask;
    }

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put("apptranslationimports", id, bytes);
        return Task.CompletedTask;
    }

    public Task<Dictionary<string, string>> GetAsync(string fileId, CancellationToken cancellationToken = default) =>
        Task.FromResult(Resx.Read(files.Get("apptranslationimports", fileId)));
}

/// <summary>
/// Works like the import repository: stores the raw upload under englishtextsyncs and parses it as
/// .resx when it is read.
/// </summary>
public class EnglishTextSyncOrchestrationFileRepository : IEnglishTextSyncOrchestrationFileRepository, IEnglishTextSyncOrchestrationFileReader
{
    private readonly LucidFiles files;

    public EnglishTextSyncOrchestrationFileRepository(LucidFiles files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default)
    {
        files.Put("englishtextsyncs", id, stream);
        return Task.CompletedTask;
    }

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put("englishtextsyncs", id, bytes);
        return Task.CompletedTask;
    }

    public Task<Dictionary<string, string>> GetAsync(string id, CancellationToken cancellationToken = default) =>
        Task.FromResult(Resx.Read(files.Get("englishtextsyncs", id)));
}

/// <summary>
/// Stores and returns bytes without parsing them, so the content can be in any format.
/// </summary>
public class TextTranslationExportOrchestrationLocalizationFileRepository : ITextTranslationExportOrchestrationLocalizationFileRepository, ITextTranslationExportOrchestrationLocalizationFileReader
{
    private readonly LucidFiles files;

    public TextTranslationExportOrchestrationLocalizationFileRepository(LucidFiles files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default)
    {
        files.Put("texttranslationexports", id, stream);
        return Task.CompletedTask;
    }

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put("texttranslationexports", id, bytes);
        return Task.CompletedTask;
    }

    public Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default) => Task.FromResult(files.Get("texttranslationexports", id));
}

/// <summary>
/// Same raw byte storage as the export repository, under the texttranslationimports container.
/// </summary>
public class TextTranslationImportOrchestrationLocalizationFileRepository : ITextTranslationImportOrchestrationLocalizationFileRepository, ITextTranslationImportOrchestrationLocalizationFileReader
{
    private readonly LucidFiles files;

    public TextTranslationImportOrchestrationLocalizationFileRepository(LucidFiles files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default)
    {
        files.Put("texttranslationimports", id, stream);
        return Task.CompletedTask;
    }

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put("texttranslationimports", id, bytes);
        return Task.CompletedTask;
    }

    public Task<byte[]> GetAsByteArrayAsync(string id, CancellationToken cancellationToken = default) => Task.FromResult(files.Get("texttranslationimports", id));
}

/// <summary>
/// Keeps one ordered list of client ids per account in memory; a save replaces the whole list for
/// that account.
/// </summary>
public class ClientFavoriteOrderRepository : IClientFavoriteOrderRepository
{
    private readonly ConcurrentDictionary<string, List<string>> orders = new();

    public Task SaveAsync(string accountId, IEnumerable<string> clientIds, CancellationToken cancellationToken = new CancellationToken())
    {
        // ToList snapshots the sequence, so later changes to the caller's collection do not alter
        // the saved order; a null sequence saves an empty order.
        orders[accountId] = clientIds?.ToList() ?? new List<string>();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored list; an account with no saved order
    /// gets an empty list.
    /// </summary>
    public Task<IEnumerable<string>> ReadAsync(string accountId, CancellationToken cancellationToken = new CancellationToken()) =>
        Task.FromResult<IEnumerable<string>>(orders.TryGetValue(accountId, out var ids) ? ids.ToList() : new List<string>());
}
