/*
 * Reads and stores program runs in the Insights store. A single run comes back as a full model.
 * Listings come back as light summaries built directly from the stored documents of the
 * BasicFoodProgramRuns collection, so no full model is built for them.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.BasicFoodProgramRun;

public class BasicFoodProgramRunReader : IBasicFoodProgramRunReader
{
    private readonly InsightsStore store;

    public BasicFoodProgramRunReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// Returns the full run by identifier through the shared lookup.
    /// </summary>
    public Task<BasicFoodProgramRunModel> HandleAsync(BasicFoodProgramRunGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<BasicFoodProgramRunModel>(store, query));

    /// <summary>
    /// Only the account (null means every account) and the page parameters are used. When no page
    /// parameters are given, the default page size of 100 applies.
    /// </summary>
    public Task<PagedResult<ProgramRunBlobSummaryModel>> HandleAsync(BasicFoodProgramRunGetAllSummariesQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Summaries(store, "BasicFoodProgramRuns", query.AccountId, query.PageParameters));
}

/// <summary>
/// Unlike most repositories here, this one gives the base no request type.
/// </summary>
public class BasicFoodProgramRunRepository : AggregateRepository<BasicFoodProgramRunIdentifier, BasicFoodProgramRunAggregate, BasicFoodProgramRunModel>, IBasicFoodProgramRunRepository
{
    public BasicFoodProgramRunRepository(InsightsStore store)
        : base(store)
    {
    }
}
