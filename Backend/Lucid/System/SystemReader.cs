/*
 * Answers system queries from LucidStore: single models through QueryFilter.GetById and pages
 * through LucidQuery.Find. Both finish synchronously inside Task.FromResult.
 */
using Bratalor.Lucid.Cloud.Domain.System.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.System.Models;
using Bratalor.Lucid.Cloud.Domain.System.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.System;

public class SystemReader : ISystemReader
{
    private readonly LucidStore store;

    public SystemReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<SystemModel> HandleAsync(SystemGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SystemModel>(store, query));

    /// <summary>
    /// Passes no predicate or sort to Find, so the query object alone shapes the page.
    /// </summary>
    public Task<PagedResult<SystemModel>> HandleAsync(SystemGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<SystemModel>(store, query));
}
