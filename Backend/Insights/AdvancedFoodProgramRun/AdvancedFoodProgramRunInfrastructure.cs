/*
 * Serves advanced food program runs out of the Insights store. The reader answers two queries: one
 * run by its id, and a paged list of blob summaries. The repository adds nothing of its own to the
 * generic aggregate repository, which it points at the same store.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AdvancedFoodProgramRun;

public class AdvancedFoodProgramRunReader : IAdvancedFoodProgramRunReader
{
    private readonly InsightsStore store;

    public AdvancedFoodProgramRunReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById takes the id from the query and looks the run model up in the store. The
    /// result comes back as a finished task.
    /// </summary>
    public Task<AdvancedFoodProgramRunModel> HandleAsync(AdvancedFoodProgramRunGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AdvancedFoodProgramRunModel>(store, query));

    /// <summary>
    /// Summaries are taken from the "AdvancedFoodProgramRuns" collection. They are narrowed to the
    /// query's account id and paged with its page parameters.
    /// </summary>
    public Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(AdvancedFoodProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Summaries(store, "AdvancedFoodProgramRuns", query.AccountId, query.PageParameters));
}

/// <summary>
/// All loading and saving comes from AggregateRepository. This class only supplies the identifier,
/// aggregate and model types and the store.
/// </summary>
public class AdvancedFoodProgramRunRepository : AggregateRepository<AdvancedFoodProgramRunIdentifier, AdvancedFoodProgramRunAggregate, AdvancedFoodProgramRunModel>, IAdvancedFoodProgramRunRepository
{
    public AdvancedFoodProgramRunRepository(InsightsStore store)
        : base(store)
    {
    }
}
