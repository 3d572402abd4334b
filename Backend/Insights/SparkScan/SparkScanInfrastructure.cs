using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.SparkScan;

public class SparkScanReader : ISparkScanReader
{
    private readonly InsightsStore store;
    private readonly IdSequence ids;

    public SparkScanReader(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public Task<SparkScanModel> HandleAsync(SparkScanGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SparkScanModel>(store, query));

    public Task<PagedResult<SparkScanModel>> HandleAsync(SparkScanGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsRead.Find<SparkScanModel>(store, query));

    public Task<string> HandleAsync(SparkScanGetNextIdQuery query, CancellationToken cancellationToken = default) =>
        ids.NextAsync($"Accounts/{query.AccountId}/Clients/{query.ClientId}/SparkScans");
}

public class SparkScanRepository : AggregateRepository<SparkScanIdentifier, SparkScanAggregate, SparkScanModel>, ISparkScanRepository
{
    public SparkScanRepository(InsightsStore store)
        : base(store)
    {
    }
}
