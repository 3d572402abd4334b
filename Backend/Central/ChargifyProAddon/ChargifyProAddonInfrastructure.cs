/*
 * Provides the reader and the repository for Chargify Pro add-ons kept in the CentralStore.
 * Lookups by id and list queries go through the reader, and aggregates are saved through
 * AggregateRepository.
 */
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ChargifyProAddon;

public class ChargifyProAddonReader : IChargifyProAddonReader
{
    private readonly CentralStore store;

    public ChargifyProAddonReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The lookup runs synchronously, and the model comes back in a completed task, so cancellation
    /// has no effect.
    /// </summary>
    public Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ChargifyProAddonModel>(store, query));

    /// <summary>
    /// The list query is handed to LucidQuery.Find as it stands, with no predicate, leaving all
    /// filtering to Find.
    /// </summary>
    public Task<PagedResult<ChargifyProAddonModel>> HandleAsync(ChargifyProAddonGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ChargifyProAddonModel>(store, query));
}

public class ChargifyProAddonRepository : AggregateRepository<ChargifyProAddonIdentifier, ChargifyProAddonAggregate, ChargifyProAddonModel>, IChargifyProAddonRepository
{
    public ChargifyProAddonRepository(CentralStore store)
        : base(store)
    {
    }
}
