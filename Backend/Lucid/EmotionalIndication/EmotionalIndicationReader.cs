/*
 * Reads emotional indications from LucidStore, either one by id or all of them as a page, with no
 * filter beyond what QueryFilter and LucidQuery derive from the query itself.
 */
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.EmotionalIndication;

public class EmotionalIndicationReader : IEmotionalIndicationReader
{
    private readonly LucidStore store;

    public EmotionalIndicationReader(LucidStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById resolves the document from the query, and its result is wrapped in a
    /// completed task, so the token has no effect.
    /// </summary>
    public Task<EmotionalIndicationModel> HandleAsync(EmotionalIndicationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<EmotionalIndicationModel>(store, query));

    /// <summary>
    /// No test or order of its own is passed, so items keep the store's collection order and are
    /// paged 100 at a time when the query sets no page size.
    /// </summary>
    public Task<PagedResult<EmotionalIndicationModel>> HandleAsync(EmotionalIndicationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<EmotionalIndicationModel>(store, query));
}
