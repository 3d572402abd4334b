/*
 * Holds the files behind distributor product imports and turns an uploaded Excel sheet into row
 * models. The repository and file reader share the blob path "distributorproductimports/{id}", so
 * a file written by InsertAsync under an id is read back by GetAsync with the same id. The Excel
 * reader locates columns by header text and maps each later used row to a row model, leaving a
 * field null when its column is absent or its cell is blank.
 */
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using ClosedXML.Excel;

namespace Backend.Insights.DistributorProductImportOrchestration;

public class DistributorProductImportOrchestrationFileRepository : IDistributorProductImportOrchestrationFileRepository
{
    private readonly InsightsBlobs blobs;

    public DistributorProductImportOrchestrationFileRepository(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// Reads the stream into bytes through InsightsBlobs.Read and delegates to the byte overload,
    /// so both overloads write the same path.
    /// </summary>
    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default) => InsertAsync(id, InsightsBlobs.Read(stream), cancellationToken);

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        // The write happens synchronously before the completed task is returned; a second insert
        // with the same id targets the same blob name.
        blobs.Put($"distributorproductimports/{id}", bytes);
        return Task.CompletedTask;
    }
}

public class DistributorProductImportOrchestrationFileReader : IDistributorProductImportOrchestrationFileReader
{
    private readonly InsightsBlobs blobs;

    public DistributorProductImportOrchestrationFileReader(InsightsBlobs blobs)
    {
        this.blobs = blobs;
    }

    /// <summary>
    /// The stored bytes are wrapped in a new MemoryStream positioned at the start, which the caller
    /// owns.
    /// </summary>
    public Task<MemoryStream> GetAsync(string fileId, CancellationToken cancellationToken = default) => Task.FromResult(new MemoryStream(blobs.Get($"distributorproductimports/{fileId}")));
}

/// <summary>
/// Reads the first worksheet: a header row naming the columns (matched by name, case and spacing aside), then a product
/// per row. Regions and categories are lists separated by commas; Archived is yes/true/1.
/// </summary>
public class DistributorProductImportOrchestrationExcelReader : IDistributorProductImportOrchestrationExcelReader
{
    public IEnumerable<DistributorProductImportOrchestrationExcelRowModel> GetExcelModel(Stream fileStream)
    {
        // The workbook is disposed when the method returns, which is why the query below ends in
        // ToList: a lazy sequence would read cells from a disposed workbook.
        using var workbook = new XLWorkbook(fileStream);
        // Only the first worksheet is read; First throws when the workbook has no sheets.
        var sheet = workbook.Worksheets.First();
        // The first used row is the header even if rows above it are blank; a sheet with no used
        // cells gives an empty result.
        var header = sheet.FirstRowUsed();
        if (header == null)
            return Enumerable.Empty<DistributorProductImportOrchestrationExcelRowModel>();
        // Maps column number to header text for each non-empty header cell; columns with a blank
        // header are not in the map and are never read.
        var columns = header.CellsUsed().ToDictionary(c => c.Address.ColumnNumber, c => c.GetString());
        string Cell(IXLRow row, string name, params string[] aliases)
        {
            // A missing column leaves Key at its default 0; worksheet columns are numbered from 1,
            // so 0 can only mean not found.
            var column = columns.FirstOrDefault(c => ExcelColumnNameMatcher.IsMatch(c.Value, name, aliases)).Key;
            // Cell text is trimmed and a blank or whitespace-only cell becomes null, so callers
            // see either real text or null.
            return column == 0 ? null : row.Cell(column).GetString().Trim() is { Length: > 0 } text ? text : null;
        }

        // Parses with the invariant culture, so "12.5" gives 12.5, while an empty cell or text
        // such as "n/a" gives null rather than an error.
        double? Number(string text) => double.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : null;
        // Splits on commas, trims entries and drops empty ones, so " a, ,b " yields a and b; a
        // null cell yields an empty list.
        IEnumerable<string> List(string text) => text?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? Enumerable.Empty<string>();

        // Only used rows below the header become models, so blank rows in between are skipped.
        // Gender parses ignoring case and is null when the cell is empty or doesn't parse;
        // Archived is true only for yes or true in any case, or exactly 1, and false for a missing
        // cell or any other text.
        return sheet.RowsUsed().Where(r => r.RowNumber() > header.RowNumber()).Select(row => new DistributorProductImportOrchestrationExcelRowModel
        {
            LegacyId = Cell(row, "LegacyId", "Id"),
            Signature = Cell(row, "Signature"),
            Name = Cell(row, "Name"),
            Gender = Enum.TryParse<Bratalor.Insights.Cloud.Domain.Common.Models.GenderRestrictionEnum>(Cell(row, "Gender"), true, out var gender) ? gender : null,
            MinAge = Number(Cell(row, "MinAge", "Minimum Age")),
            MaxAge = Number(Cell(row, "MaxAge", "Maximum Age")),
            Description = Cell(row, "Description"),
            RegionNames = List(Cell(row, "RegionNames", "Regions")).ToList(),
            CategoryNames = List(Cell(row, "CategoryNames", "Categories")).ToList(),
            ImageUrl = Cell(row, "ImageUrl", "Image"),
            Archived = Cell(row, "Archived") is { } archived && (archived.Equals("yes", StringComparison.OrdinalIgnoreCase) || archived.Equals("true", StringComparison.OrdinalIgnoreCase) || archived == "1"),
        }).ToList();
    }
}
