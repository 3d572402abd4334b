using Backend.Host;
using Backend.Insights.Orchestration;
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
        Task.FromResult(InsightsRead.Find<ProgramRunModel>(store, query));

    public Task<CountResultModel> HandleAsync(ProgramRunGetCountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(new CountResultModel { Count = InsightsRead.Find<ProgramRunModel>(store, query.Query).Count });
}

public class ProgramRunRepository : AggregateRepository<ProgramRunIdentifier, ProgramRunAggregate, ProgramRunModel>, IProgramRunRepository
{
    public ProgramRunRepository(InsightsStore store)
        : base(store)
    {
    }
}
