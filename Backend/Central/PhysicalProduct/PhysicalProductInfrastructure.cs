/*
 * Saves physical products through the generic aggregate repository and answers their queries from
 * CentralStore. Get-by-id goes through QueryFilter.GetById and paged get-all through
 * CentralPage.Find; both are computed synchronously and returned as completed tasks.
 */
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Infrastructure;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.PhysicalProduct;

public class PhysicalProductRepository : AggregateRepository<PhysicalProductIdentifier, PhysicalProductAggregate, PhysicalProductModel>, IPhysicalProductRepository
{
    public PhysicalProductRepository(CentralStore store)
        : base(store)
    {
    }
}

public class PhysicalProductReader : IPhysicalProductReader
{
    private readonly CentralStore store;

    public PhysicalProductReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<PhysicalProductModel> HandleAsync(PhysicalProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<PhysicalProductModel>(store, query));

    /// <summary>
    /// No predicate or ordering is passed, so the query's fields are left entirely to
    /// CentralPage.Find.
    /// </summary>
    public Task<PagedResult<PhysicalProductModel>> HandleAsync(PhysicalProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<PhysicalProductModel>(store, query));
}
