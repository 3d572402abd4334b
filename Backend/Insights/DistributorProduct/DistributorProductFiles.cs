/*
 * Converts distributor products to and from files and stores their images. The Excel writer builds
 * a workbook with a product sheet and a metadata sheet. The CSV mapper writes one column per
 * public property of DistributorProductCsvModel and reads files back with a small hand-written
 * parser that handles quoted fields, matching header names to those same properties. The image
 * repository writes uploaded, legacy or downloaded image bytes to blob storage under a fresh name
 * per product image.
 */
using System.Globalization;
using System.Text;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using ClosedXML.Excel;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Insights.DistributorProduct;

public class DistributorProductExcelWriter : IDistributorProductExcelWriter
{
    public byte[] GetFileAsBytes(DistributorModel distributor, IEnumerable<DistributorProductModel> distributorProducts, IEnumerable<MetadataItemModel> metadata)
    {
        // Disposed when the method returns, after its bytes have been produced.
        using var workbook = new XLWorkbook();
        ExcelTable.AddSheet(workbook, "Products", distributorProducts);
        // The metadata sheet always starts with a Distributor row holding the distributor's name,
        // or null when distributor is null, followed by any supplied metadata; a null metadata
        // sequence adds nothing. Values are converted with the invariant culture, so numbers and
        // dates don't depend on the server's locale.
        ExcelTable.AddSheet(workbook, "Metadata", new[] { new MetadataItemModel("Distributor", distributor?.Name) }
            .Concat(metadata ?? Enumerable.Empty<MetadataItemModel>()).Select(m => new { m.Name, Value = Convert.ToString(m.Value, CultureInfo.InvariantCulture) }));
        return ExcelTable.ToBytes(workbook);
    }
}

/// <summary>CSV (RFC 4180) with a header row of the model's property names.</summary>
public class DistributorProductCsvMapper : IDistributorProductCsvMapper
{
    /// <summary>
    /// Captured once for the type; this array fixes both the written column order and the set of
    /// header names the reader recognises.
    /// </summary>
    private static readonly System.Reflection.PropertyInfo[] Columns = typeof(DistributorProductCsvModel).GetProperties();

    public Task<byte[]> GetCsvAsync(IEnumerable<DistributorProductCsvModel> products, CancellationToken cancellationToken = default)
    {
        // Header row of property names, with CRLF line ends; each product then becomes one row in
        // the same column order, every value going through Quote.
        var csv = new StringBuilder(string.Join(",", Columns.Select(c => c.Name))).Append("\r\n");
        foreach (var product in products)
            csv.Append(string.Join(",", Columns.Select(c => Quote(Convert.ToString(c.GetValue(product), CultureInfo.InvariantCulture))))).Append("\r\n");
        // Encoding.UTF8.GetBytes adds no byte order mark, so the file starts directly with the
        // header text.
        return Task.FromResult(Encoding.UTF8.GetBytes(csv.ToString()));
    }

    public async Task<IEnumerable<DistributorProductCsvModel>> GetProductsAsync(FileStreamModel csv, CancellationToken cancellationToken = default)
    {
        // Disposing the reader also disposes the caller's stream.
        using var reader = new StreamReader(csv.Stream);
        // The whole file is read and split into rows before any mapping, so a large file is held
        // in memory at once.
        var rows = Parse(await reader.ReadToEndAsync(cancellationToken)).ToList();
        // An empty file yields no products rather than an error.
        if (rows.Count == 0)
            return Enumerable.Empty<DistributorProductCsvModel>();
        // Each header cell maps to the property with the same name, ignoring case and surrounding
        // spaces, so " abc " matches a property named ABC; an unknown header maps to null and its
        // column is skipped.
        var header = rows[0].Select(h => Columns.FirstOrDefault(c => c.Name.Equals(h.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
        // Data rows start after the header, and a row whose fields are all empty, such as one left
        // by a blank line, is dropped. ToList makes the mapping run inside this method, so
        // conversion errors fault the returned task.
        return rows.Skip(1).Where(r => r.Any(v => v.Length > 0)).Select(row =>
        {
            var product = new DistributorProductCsvModel();
            // Only positions present in both the row and the header are read: a short row leaves
            // later properties at their defaults, and cells beyond the header are ignored.
            for (var i = 0; i < Math.Min(row.Count, header.Count); i++)
            {
                // Empty cells are left unset, which keeps nullable properties null instead of
                // trying to convert an empty string.
                if (header[i] == null || row[i].Length == 0)
                    continue;
                // For a property such as int? the conversion targets int, because
                // Convert.ChangeType cannot convert to Nullable<T> directly.
                var type = Nullable.GetUnderlyingType(header[i].PropertyType) ?? header[i].PropertyType;
                try
                {
                    // Parsing uses the invariant culture, so "1.5" fills a decimal property with
                    // 1.5 whatever the server's locale.
                    header[i].SetValue(product, Convert.ChangeType(row[i], type, CultureInfo.InvariantCulture));
                }
                catch (FormatException e)
                {
                    // Only FormatException is rewrapped, as an ArgumentException naming the
                    // property, the raw text and the target type: text abc under an int column
                    // gives "<property> 'abc' is not a Int32.". Other conversion failures, such as
                    // InvalidCastException or OverflowException, pass through unchanged.
                    throw new ArgumentException($"{header[i].Name} '{row[i]}' is not a {type.Name}.", e);
                }
            }

            return product;
        }).ToList();
    }

    /// <summary>
    /// A null value becomes an empty field. A value containing a comma, double quote, CR or LF is
    /// wrapped in quotes with inner quotes doubled, so a"b becomes "a""b", and any other value is
    /// written as is.
    /// </summary>
    private static string Quote(string value) =>
        value == null ? string.Empty : value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : $"\"{value.Replace("\"", "\"\"")}\"";

    /// <summary>
    /// Splits the text into rows of raw, untrimmed fields in one pass, yielding each row as its
    /// line ends.
    /// </summary>
    private static IEnumerable<List<string>> Parse(string text)
    {
        var row = new List<string>();
        var field = new StringBuilder();
        // While quoted, commas and line breaks belong to the field; a quote in the middle of an
        // unquoted field also opens quoting, so ab"c,d" reads as the single field abc,d.
        var quoted = false;
        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (quoted)
            {
                // Looks one character ahead: "" inside quotes adds one literal quote and skips the
                // second; a lone quote ends the quoted part, and text after it still goes into the
                // same field.
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else field.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
            else if (c == '\n' || c == '\r')
            {
                // CRLF counts as one break by skipping the LF; a lone CR or LF also ends the row.
                // A blank line therefore yields a row with one empty field.
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(field.ToString()); field.Clear();
                yield return row;
                row = new List<string>();
            }
            else field.Append(c);
        }

        // Emits the last row when the text doesn't end with a line break; after a final break both
        // the field and the row are empty, so no extra row appears. An unclosed quote puts the
        // rest of the text into this last field.
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            yield return row;
        }
    }
}

public class DistributorProductImageRepository : IDistributorProductImageRepository
{
    /// <summary>
    /// One HttpClient shared by every instance for URL downloads.
    /// </summary>
    private static readonly HttpClient Http = new();
    private readonly InsightsBlobs blobs;

    public DistributorProductImageRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    public Task<MasterAndHtmlImageModel> InsertAsync(DistributorProductIdentifier identifier, FileStreamModel fileStream, CancellationToken cancellationToken = default) =>
        Task.FromResult(blobs.PutImage(Name(identifier), InsightsBlobs.Read(fileStream.Stream), fileStream.ContentType));

    /// <summary>A legacy image is a file the legacy system left in storage under its path.</summary>
    public Task<MasterAndHtmlImageModel> InsertAsync(DistributorProductIdentifier identifier, LegacyDistributorProductGraphicModel Image, CancellationToken cancellationToken = default) =>
        Task.FromResult(blobs.PutImage(Name(identifier), blobs.Get(Image.FilePath), Image.MimeType));

    /// <summary>
    /// Downloads the image and stores its bytes; a non-success status throws HttpRequestException
    /// before anything is stored. The content type comes from the response header and is null when
    /// the server sends none.
    /// </summary>
    public async Task<MasterAndHtmlImageModel> InsertAsync(DistributorProductIdentifier identifier, string imageUrl, CancellationToken cancellationToken = default)
    {
        using var response = await Http.GetAsync(imageUrl, cancellationToken);
        response.EnsureSuccessStatusCode();
        return blobs.PutImage(Name(identifier), await response.Content.ReadAsByteArrayAsync(cancellationToken), response.Content.Headers.ContentType?.MediaType);
    }

    /// <summary>
    /// The name ends in a new N-format GUID, so each insert writes a new blob rather than replacing
    /// the product's earlier image.
    /// </summary>
    private static string Name(DistributorProductIdentifier identifier) => $"distributors/{identifier.DistributorId}/products/{identifier.Id}/{Guid.NewGuid():N}";
}
