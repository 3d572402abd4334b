using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Vector.Aggregate;
using Bratalor.Insights.Cloud.Domain.Vector.Commands;
using Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Vector.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Vector.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Vector;

public class VectorReader : IVectorReader
{
    private readonly InsightsStore store;

    public VectorReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<VectorModel> HandleAsync(VectorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<VectorModel>(store, query));

    public Task<PagedResult<VectorModel>> HandleAsync(VectorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<VectorModel>(store, query));
}

public class VectorRepository : AggregateRepository<VectorIdentifier, VectorAggregate, VectorModel>, IVectorRepository
{
    public VectorRepository(InsightsStore store)
        : base(store)
    {
    }
}
