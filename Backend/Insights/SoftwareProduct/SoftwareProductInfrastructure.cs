using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.SoftwareProduct;

public class SoftwareProductReader : ISoftwareProductReader
{
    private readonly InsightsStore store;

    public SoftwareProductReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SoftwareProductModel>(store, query));

    public Task<PagedResult<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsRead.Find<SoftwareProductModel>(store, query));
}

public class SoftwareProductRepository : AggregateRepository<SoftwareProductIdentifier, SoftwareProductAggregate, SoftwareProductModel, ISoftwareProductRequest>, ISoftwareProductRepository
{
    public SoftwareProductRepository(InsightsStore store)
        : base(store)
    {
    }
}
