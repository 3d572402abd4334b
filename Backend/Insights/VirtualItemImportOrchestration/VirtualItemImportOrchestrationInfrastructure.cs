/*
 * Holds the storage and spreadsheet parsing for importing virtual items. Orchestration state lives
 * in InsightsStore through an OrchestrationRepository and an InsightsOrchestrationReader, neither
 * with members of its own. Uploaded files are stored in InsightsBlobs under the
 * VirtualItemImportOrchestration/ prefix and read back as a MemoryStream. The Excel reader opens a
 * workbook stream with ClosedXML, maps header names to column numbers and turns each non-blank row
 * into a row model, parsing numbers and gender on the way.
 */
using System.Globalization;
using Backend.Host;
using ClosedXML.Excel;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.VirtualItemImportOrchestration;

public class VirtualItemImportOrchestrationRepository : OrchestrationRepository<VirtualItemImportOrchestrationIdentifier, VirtualItemImportOrchestrationModel>, IVirtualItemImportOrchestrationRepository
{
    public VirtualItemImportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class VirtualItemImportOrchestrationReader : InsightsOrchestrationReader<VirtualItemImportOrchestrationIdentifier, VirtualItemImportOrchestrationModel>, IVirtualItemImportOrchestrationReader
{
    public VirtualItemImportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Writes and reads share the key built from the prefix and the id, so a file stored under an id is
/// found again by GetAsync when the same value is passed as fileId.
/// </summary>
public class VirtualItemImportOrchestrationFileRepository : IVirtualItemImportOrchestrationFileRepository, IVirtualItemImportOrchestrationFileReader
{
    private readonly InsightsBlobs files;

    public VirtualItemImportOrchestrationFileRepository(InsightsBlobs files)
    {
        this.files = files;
    }

    public Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default) {
        files.Put($"VirtualItemImportOrchestration/{id}", InsightsBlobs.Read(stream));
        return Task.CompletedTask;
    }

    public Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default)
    {
        files.Put($"VirtualItemImportOrchestration/{id}", bytes);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Each call wraps the stored bytes in a new MemoryStream positioned at the start, and the
    /// caller owns and disposes it.
    /// </summary>
    public Task<MemoryStream> GetAsync(string fileId, CancellationToken cancellationToken = default) =>
        Task.FromResult(new MemoryStream(files.Get($"VirtualItemImportOrchestration/{fileId}")));
}

/// <summary>
/// Reads the first worksheet: a header row naming the columns (LegacyId, Signature, Name, Gender, MinAge, MaxAge,
/// Description, ImageUrl, CollectionId, in any order), then one item per row; blank rows are passed over.
/// </summary>
public class VirtualItemImportOrchestrationExcelReader : IVirtualItemImportOrchestrationExcelReader
{
    public IEnumerable<VirtualItemImportOrchestrationExcelRowModel> GetExcelModel(Stream fileStream)
    {
        // The workbook is disposed when the method returns, which is why the rows are collected
        // into a list instead of being yielded lazily.
        using var workbook = new XLWorkbook(fileStream);
        var sheet = workbook.Worksheets.First();
        // Header cells are trimmed and matched ignoring case, so " minage" finds the MinAge
        // column. Two header cells that are equal in that sense make ToDictionary throw
        // ArgumentException. A column missing from the header leaves its field null on every row.
        var columns = sheet.Row(1).CellsUsed().ToDictionary(c => c.GetString().Trim(), c => c.Address.ColumnNumber, StringComparer.OrdinalIgnoreCase);
        // Gives the trimmed text of the named column's cell, or null when the column is absent or
        // the cell is blank, so empty cells never reach the parsers below.
        string Text(IXLRow row, string name) => columns.TryGetValue(name, out var column) && row.Cell(column).GetString().Trim() is { Length: > 0 } text ? text : null;
        // Numbers are parsed with the invariant culture: "12" and "2.5" work, while "2,5" or a
        // word throws FormatException and aborts the whole read.
        double? Number(IXLRow row, string name) => Text(row, name) is { } text ? double.Parse(text, CultureInfo.InvariantCulture) : null;

        var rows = new List<VirtualItemImportOrchestrationExcelRowModel>();
        // Skip(1) passes over the header, which is taken to be the first used row.
        foreach (var row in sheet.RowsUsed().Skip(1))
        {
            // RowsUsed can yield rows whose used cells hold only whitespace. They are passed over
            // so they don't become empty items.
            if (row.CellsUsed().All(c => string.IsNullOrWhiteSpace(c.GetString())))
                continue;
            // Gender is parsed into GenderRestrictionEnum ignoring case, so casing in the sheet
            // doesn't matter. Text that names no member throws ArgumentException and aborts the
            // read.
            rows.Add(new VirtualItemImportOrchestrationExcelRowModel
            {
                LegacyId = Text(row, "LegacyId"),
                Signature = Text(row, "Signature"),
                Name = Text(row, "Name"),
                Gender = Text(row, "Gender") is { } gender ? Enum.Parse<GenderRestrictionEnum>(gender, true) : null,
                MinAge = Number(row, "MinAge"),
                MaxAge = Number(row, "MaxAge"),
                Description = Text(row, "Description"),
                ImageUrl = Text(row, "ImageUrl"),
                CollectionId = Text(row, "CollectionId"),
            });
        }

        // Rows come back in sheet order, one model per non-blank data row.
        return rows;
    }
}
