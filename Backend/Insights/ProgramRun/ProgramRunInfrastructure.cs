/*
 * Reads, stores and exports program runs. ProgramRunReader answers by-id reads through
 * QueryFilter.GetById. Its list and count queries both pass Filter to InsightsReading.Find, so the
 * two apply the same extra conditions and ordering. ProgramRunRepository takes its behaviour from
 * its base type. ProgramRunExcelWriter turns runs that already carry client and program names into
 * an xlsx workbook returned as bytes.
 */
using Backend.Host;
using ClosedXML.Excel;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ProgramRun;

public class ProgramRunReader : IProgramRunReader
{
    private readonly InsightsStore store;

    public ProgramRunReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<ProgramRunModel> HandleAsync(ProgramRunGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ProgramRunModel>(store, query));

    public Task<PagedResult<ProgramRunModel>> HandleAsync(ProgramRunGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ProgramRunModel>(store, query, all => Filter(all, query)));

    /// <summary>
    /// Count is the Count of the paged result that Find returns for the wrapped query, run through
    /// the same Filter as the list query so the two agree.
    /// </summary>
    public Task<CountResultModel> HandleAsync(ProgramRunGetCountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(new CountResultModel { Count = InsightsReading.Find<ProgramRunModel>(store, query.Query, all => Filter(all, query.Query)).Count });

    /// <summary>
    /// The fields the convention does not reach: start and completion, the client's parent, the prospect's email; a
    /// professional client is one that is not the account's own (client "1" or one of its children); newest first
    /// by the date SortBy names.
    /// </summary>
    private static IEnumerable<ProgramRunModel> Filter(IEnumerable<ProgramRunModel> all, ProgramRunGetAllQuery query)
    {
        // Each condition is skipped when its query field is null. StartedOnOrAfter is inclusive
        // and StartedBefore exclusive; lifted comparisons with a null StartDate are false, so a
        // run without a start date fails any date bound. A run counts as professional unless its
        // ClientId or ClientParentId is "1": ClientId "5" with parent "1" is not professional, and
        // a run with neither id set is. The email match ignores case and fails when
        // ProspectiveClient is null.
        var runs = all.Where(r =>
            (query.StartedOnOrAfter == null || r.StartDate >= query.StartedOnOrAfter) && (query.StartedBefore == null || r.StartDate < query.StartedBefore)
            && (query.HasStartDate == null || (r.StartDate != null) == query.HasStartDate) && (query.HasCompletedDate == null || (r.CompletedDate != null) == query.HasCompletedDate)
            && (query.HasClientParentId == null || (r.ClientParentId != null) == query.HasClientParentId) && (query.HasClientId == null || (r.ClientId != null) == query.HasClientId)
            && (query.IsProfessionalClient == null || !(r.ClientId == "1" || r.ClientParentId == "1") == query.IsProfessionalClient)
            && (query.ProspectiveClientEmail == null || string.Equals(r.ProspectiveClient?.Email, query.ProspectiveClientEmail, StringComparison.OrdinalIgnoreCase)));
        // Descending order puts null dates last; any other SortBy leaves the runs in the order
        // they arrived.
        return query.SortBy switch
        {
            ProgramRunSortByEnum.CreatedDate => runs.OrderByDescending(r => r.AggregateInfo?.CreatedDate),
            ProgramRunSortByEnum.StartDate => runs.OrderByDescending(r => r.StartDate),
            _ => runs,
        };
    }
}

public class ProgramRunRepository : AggregateRepository<ProgramRunIdentifier, ProgramRunAggregate, ProgramRunModel>, IProgramRunRepository
{
    public ProgramRunRepository(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>The program runs spreadsheet: one run per row, with its client and program names.</summary>
public class ProgramRunExcelWriter : IProgramRunExcelWriter
{
    public byte[] GetFileAsBytes(IEnumerable<ProgramRunWithDetailsModel> programRuns)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add("ProgramRuns");
        // Headers fill row 1 and data starts at row 2, so the order of this array must stay in
        // step with the column numbers written below.
        var headers = new[] { "Id", "Client", "Client Id", "Program", "Program Id", "Created", "Started", "Completed", "Remote", "Archived" };
        for (var column = 0; column < headers.Length; column++)
            sheet.Cell(1, column + 1).Value = headers[column];
        var row = 2;
        foreach (var details in programRuns)
        {
            // A row is still written when ProgramRun is null: its run columns come out blank, the
            // names are kept, and Remote and Archived become false, as they also do when those
            // values are null.
            var run = details.ProgramRun;
            sheet.Cell(row, 1).Value = run?.Id;
            sheet.Cell(row, 2).Value = details.ClientName;
            sheet.Cell(row, 3).Value = run?.ClientId;
            sheet.Cell(row, 4).Value = details.ProgramName;
            sheet.Cell(row, 5).Value = run?.ProgramId;
            sheet.Cell(row, 6).Value = run?.AggregateInfo?.CreatedDate;
            sheet.Cell(row, 7).Value = run?.StartDate;
            sheet.Cell(row, 8).Value = run?.CompletedDate;
            sheet.Cell(row, 9).Value = run?.Remote == true;
            sheet.Cell(row, 10).Value = run?.Archived == true;
            row++;
        }

        // Sizing after all rows are written lets each column fit its longest value; an empty input
        // gives a sheet with only the header row.
        sheet.Columns().AdjustToContents();
        using var output = new MemoryStream();
        workbook.SaveAs(output);
        return output.ToArray();
    }
}
