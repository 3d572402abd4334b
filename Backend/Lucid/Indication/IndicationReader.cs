/*
 * Reads indications from LucidStore, one by id through QueryFilter.GetById or a page through
 * LucidQuery.Find.
 */
using Bratalor.Lucid.Cloud.Domain.Indication.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;
using Bratalor.Lucid.Cloud.Domain.Indication.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Indication;

public class IndicationReader : IIndicationReader
{
    private readonly LucidStore store;

    public IndicationReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<IndicationModel> HandleAsync(IndicationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<IndicationModel>(store, query));

    /// <summary>
    /// No where, order or map argument is passed, so only the query's own filters and parent path
    /// narrow the list, and it stays in collection order when paged.
    /// </summary>
    public Task<PagedResult<IndicationModel>> HandleAsync(IndicationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<IndicationModel>(store, query));
}
