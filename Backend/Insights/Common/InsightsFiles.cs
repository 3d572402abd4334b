/*
 * In-memory blob storage and Excel writing shared by the Insights services. InsightsBlobs keeps
 * byte arrays by name in a concurrent dictionary and builds URLs from the CDN base. PutImage
 * stores an upload and describes it. ExcelTable turns any sequence of objects into a worksheet by
 * reflecting over their simple properties, then saves the workbook to bytes.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ClosedXML.Excel;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Insights.Common;

/// <summary>The Insights service's blob storage (files, images), in memory; public files are served under the CDN base URL.</summary>
public class InsightsBlobs
{
    /// <summary>
    /// Names are case-sensitive keys, and the contents live only as long as this instance.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte[]> blobs = new();
    private readonly ICdnConfiguration cdn;

    public InsightsBlobs(ICdnConfiguration cdn)
    {
        this.cdn = cdn;
    }

    /// <summary>
    /// Writing to an existing name replaces its bytes.
    /// </summary>
    public void Put(string name, byte[] bytes) => blobs[name] = bytes;

    /// <summary>
    /// A missing name throws ObjectNotFoundException instead of returning null.
    /// </summary>
    public byte[] Get(string name) => blobs.TryGetValue(name, out var bytes) ? bytes : throw new ObjectNotFoundException($"File {name} was not found.");

    /// <summary>
    /// All trailing slashes are trimmed from the base, so a base ending in / does not produce a
    /// double slash. With no base set, the result is just / followed by the name.
    /// </summary>
    public string UrlOf(string name) => $"{cdn.BaseUrl?.TrimEnd('/')}/{name}";

    /// <summary>
    /// Copies from the stream's current position to its end. The caller's stream is not disposed
    /// here.
    /// </summary>
    public static byte[] Read(Stream stream)
    {
        using var copy = new MemoryStream();
        stream.CopyTo(copy);
        return copy.ToArray();
    }

    /// <summary>Keeps an image under the name and gives its reference; the HTML image is the master itself.</summary>
    public MasterAndHtmlImageModel PutImage(string name, byte[] bytes, string contentType)
    {
        // Rejects a null or zero-length image before anything is stored.
        if (bytes == null || bytes.Length == 0)
            throw new ArgumentException("The image is empty.");
        Put(name, bytes);
        // Length and hash are computed from the stored bytes. Md5Hash is the Base64 text of the
        // 16-byte MD5 digest.
        var reference = new ImageReferenceModel
        {
            Url = UrlOf(name), Length = bytes.Length, ContentType = contentType, Md5Hash = Convert.ToBase64String(MD5.HashData(bytes)),
        };
        // Master and Html point to one shared reference object, so a change made through either is
        // seen through both.
        return new MasterAndHtmlImageModel { Master = reference, Html = reference };
    }
}

/// <summary>Writes rows as one worksheet (ClosedXML): a column per plain property (text, number, date, yes/no, enum).</summary>
public static class ExcelTable
{
    /// <summary>
    /// Writes one header row of property names, then one row per item starting at row 2. Columns
    /// follow the order in which reflection returns the properties.
    /// </summary>
    public static void AddSheet<T>(XLWorkbook workbook, string name, IEnumerable<T> rows)
    {
        var sheet = workbook.Worksheets.Add(name);
        // The column list is computed once from T, not from each row's runtime type, so properties
        // found only on subclasses are not written.
        var columns = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => IsPlain(p.PropertyType)).ToList();
        for (var c = 0; c < columns.Count; c++)
            sheet.Cell(1, c + 1).Value = columns[c].Name;
        var r = 2;
        foreach (var row in rows)
        {
            for (var c = 0; c < columns.Count; c++)
                sheet.Cell(r, c + 1).Value = XLCellValue.FromObject(columns[c].GetValue(row) is Enum e ? e.ToString() : columns[c].GetValue(row));
            r++;
        }

        // Widens every column to fit its content once all rows are written.
        sheet.Columns().AdjustToContents();
    }

    /// <summary>
    /// Serialises the workbook to .xlsx bytes in memory.
    /// </summary>
    public static byte[] ToBytes(XLWorkbook workbook)
    {
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }

    private static bool IsPlain(Type type)
    {
        // Nullable types count by their underlying type, so int? and DateTime? columns are kept.
        // Guid, DateTimeOffset, collections and nested objects are skipped.
        type = Nullable.GetUnderlyingType(type) ?? type;
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan);
    }
}
