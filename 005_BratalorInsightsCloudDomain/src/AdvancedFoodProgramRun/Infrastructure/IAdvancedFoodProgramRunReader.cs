/*
 * Declares the infrastructure reader for advanced food program runs. It fetches one run by id as a
 * full model, or a paged list of ProgramRunBlobSummaryModel from the shared ProgramRun models
 * instead of full runs.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure;

public interface IAdvancedFoodProgramRunReader {
    Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(AdvancedFoodProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default); 
}
