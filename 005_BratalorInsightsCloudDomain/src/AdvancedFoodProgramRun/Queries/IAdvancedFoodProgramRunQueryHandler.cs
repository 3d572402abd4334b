/*
 * Declares the reads for advanced food program runs: a run by id, paged summaries, a report, and a
 * check for whether a report exists. The first two overloads have the same signatures as those of
 * IAdvancedFoodProgramRunReader.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries;

public interface IAdvancedFoodProgramRunQueryHandler {
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(AdvancedFoodProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default);
    Task<AdvancedFoodProgramRunReportModel> HandleAsync(AdvancedFoodProgramRunGetReportQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a ProgramRunHasReportModel from the shared ProgramRun models, not a bool.
    /// </summary>
    Task<ProgramRunHasReportModel> HandleAsync(AdvancedFoodProgramRunGetHasReportQuery query, CancellationToken cancellationToken = default);
}
