/*
 * Reads one orchestration collection of the CentralStore, named once per instance by
 * IdentifierPath.CollectionOf for TIdentifier, so document keys take the form "{collection}/{id}".
 * By-id reads throw ObjectNotFoundException when the key is absent and keep History only on
 * request. List reads filter the JSON, sort newest first, strip History and page. The get-last
 * read runs a default list query and takes its first item.
 */
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.Common;

/// <summary>
/// Reads the orchestration records of one kind (the collection that TIdentifier names): by id, newest first, or the newest.
/// </summary>
public abstract class OrchestrationReader<TIdentifier, TModel> : IOrchestrationSequentialReader<TModel>
    where TModel : OrchestrationModel
{
    private readonly CentralStore store;
    private readonly string collection = IdentifierPath.CollectionOf(typeof(TIdentifier));

    protected OrchestrationReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<TModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        var model = (store.Get($"{collection}/{query.Id}") ?? throw new ObjectNotFoundException($"{collection}/{query.Id} was not found.")).ToModel<TModel>();
        if (!query.IncludeHistory) model.History = null;
        return Task.FromResult(model);
    }

    public Task<PagedResult<TModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Filtering runs on each document's JSON before it becomes a TModel. Records lacking
        // AggregateInfo or CreatedDate sort as DateTime.MinValue, which puts them after every
        // dated record.
        var models = QueryFilter.Filter(store.Collection(collection).Select(d => d.ToModelJson()), query, typeof(TModel))
            .Select(StoreJson.ToObject<TModel>)
            .OrderByDescending(m => m.AggregateInfo?.CreatedDate ?? DateTime.MinValue)
            .ToList();
        models.ForEach(m => m.History = null);
        // CentralPage.Of pages the whole filtered, sorted list.
        return Task.FromResult(Backend.Central.SetupOrchestration.CentralPage.Of(models, query.PageParameters));
    }

    public async Task<TModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default) =>
        (await HandleAsync(new OrchestrationSequentialGetAllQuery(), cancellationToken)).Items.FirstOrDefault()
        ?? throw new ObjectNotFoundException($"No {typeof(TModel).Name} found.");
}
