/*
 * Provides the email template domain's storage, spreadsheet exchange and email frame. Reads go to
 * the InsightsStore by id, by id and version through Versions.Get, or as filtered pages, and
 * writes go through VersionedRepository. Templates move to and from an Excel workbook with
 * ClosedXML: GetFileAsBytes writes a fixed header row and then one row per template, and
 * GetExcelModel finds columns by header name, so a file the writer produced reads back into the
 * same fields. The base email frame is read from configuration once, when its reader is built.
 */
using Backend.Host;
using ClosedXML.Excel;
using ZettaVision.CloudCore.Domain.Models;
using Backend.Insights.Common;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Aggregate;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.EmailTemplate;

public class EmailTemplateReader : IEmailTemplateReader
{
    private readonly InsightsStore store;

    public EmailTemplateReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<EmailTemplateModel>(store, query));

    public Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(Versions.Get<EmailTemplateModel>(store, query));

    public Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<EmailTemplateModel>(store, query));
}

public class EmailTemplateRepository : VersionedRepository<EmailTemplateIdentifier, EmailTemplateAggregate, EmailTemplateModel>, IEmailTemplateRepository
{
    public EmailTemplateRepository(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>The email template spreadsheet: a header row (Id, Subject, Body, Archived), then one template per row.</summary>
public class EmailTemplateExcelWriter : IEmailTemplateExcelWriter, IEmailTemplateExcelReader
{
    /// <summary>
    /// This order sets only the header the writer emits. The reader looks columns up by name, so a
    /// file with reordered columns still imports.
    /// </summary>
    private static readonly string[] Columns = { "Id", "Subject", "Body", "Archived" };

    public byte[] GetFileAsBytes(IEnumerable<EmailTemplateExcelRowModel> rowModels)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add("EmailTemplates");
        // ClosedXML cells are 1-based, hence column + 1: index 0 ("Id") lands in cell A1.
        for (var column = 0; column < Columns.Length; column++)
            sheet.Cell(1, column + 1).Value = Columns[column];
        // Row 1 holds the header, so the first template goes to row 2, the second to row 3, and so
        // on. An empty input yields a sheet with only the header.
        var row = 2;
        foreach (var model in rowModels)
        {
            sheet.Cell(row, 1).Value = model.Id;
            sheet.Cell(row, 2).Value = model.Subject;
            sheet.Cell(row, 3).Value = model.Body;
            sheet.Cell(row, 4).Value = model.Archived;
            row++;
        }

        // The workbook is saved into memory, and ToArray copies the bytes out so the array stays
        // valid after the stream and workbook are disposed.
        using var output = new MemoryStream();
        workbook.SaveAs(output);
        return output.ToArray();
    }

    public IEnumerable<EmailTemplateExcelRowModel> GetExcelModel(FileStreamModel fileStream)
    {
        using var workbook = new XLWorkbook(fileStream.Stream);
        // Only the first worksheet is read, and any others are ignored.
        var sheet = workbook.Worksheets.First();
        // Maps each trimmed header text to its column number while ignoring case, so " id " and
        // "ID" both find Id. Two headers that are equal after trimming make ToDictionary throw.
        var columns = sheet.Row(1).CellsUsed().ToDictionary(c => c.GetString().Trim(), c => c.Address.ColumnNumber, StringComparer.OrdinalIgnoreCase);
        if (!columns.ContainsKey("Id"))
            throw new ArgumentException("The spreadsheet has no Id column.");
        // Returns null for a column the header lacks, so a sheet without Subject or Body gives
        // null fields instead of failing.
        string Text(IXLRow row, string name) => columns.TryGetValue(name, out var column) ? row.Cell(column).GetString() : null;
        // Skip(1) drops the first used row as the header, and rows with a blank Id are left out.
        // Archived is true only when bool.TryParse accepts the cell as true (e.g. "True" or
        // "true"), while "yes", "1" or blank give false. ToList reads every row before the
        // workbook is disposed at method exit.
        return sheet.RowsUsed().Skip(1).Where(r => !string.IsNullOrWhiteSpace(Text(r, "Id"))).Select(r => new EmailTemplateExcelRowModel
        {
            Id = Text(r, "Id").Trim(),
            Subject = Text(r, "Subject"),
            Body = Text(r, "Body"),
            Archived = bool.TryParse(Text(r, "Archived"), out var archived) && archived,
        }).ToList();
    }
}

/// <summary>The HTML frame every email body is set in (setting Insights:BaseEmailTemplate; "{{Content}}" marks the body).</summary>
public class BaseEmailTemplateReader : Bratalor.Insights.Cloud.Domain.Common.Infrastructure.IBaseEmailTemplateReader
{
    private readonly string template;

    public BaseEmailTemplateReader(IConfiguration configuration)
    {
        // A missing setting leaves null, which GetAsStringAsync returns unchanged.
        template = configuration["Insights:BaseEmailTemplate"];
    }

    public Task<string> GetAsStringAsync(CancellationToken cancellationToken = default) => Task.FromResult(template);
}
