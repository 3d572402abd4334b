/*
 * Reads and stores client notes, and issues note ids. Ids come from a separate sequence for each
 * account and client, so two clients can each have a note with the same id. The id is issued as a
 * query on the reader rather than through a separate generator.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.ClientNote.Aggregate;
using Bratalor.Insights.Cloud.Domain.ClientNote.Commands;
using Bratalor.Insights.Cloud.Domain.ClientNote.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ClientNote.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ClientNote.Models;
using Bratalor.Insights.Cloud.Domain.ClientNote.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.ClientNote;

public class ClientNoteReader : IClientNoteReader
{
    private readonly InsightsStore store;
    private readonly IdSequence ids;

    public ClientNoteReader(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    /// <summary>
    /// Looks the note up by the query's identifier through the shared lookup.
    /// </summary>
    public Task<ClientNoteModel> HandleAsync(ClientNoteGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ClientNoteModel>(store, query));

    /// <summary>
    /// No extra filter is passed, so paged queries use the store's own query, and Paged set to
    /// false returns every match.
    /// </summary>
    public Task<PagedResult<ClientNoteModel>> HandleAsync(ClientNoteGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<ClientNoteModel>(store, query));

    /// <summary>
    /// For account 3 and client 8, the id is drawn from Accounts/3/Clients/8/ClientNotes. Each call
    /// takes the next value whether or not a note is ever saved with it.
    /// </summary>
    public Task<string> HandleAsync(ClientNoteGetNextIdQuery query, CancellationToken cancellationToken = default) =>
        ids.NextAsync($"Accounts/{query.AccountId}/Clients/{query.ClientId}/ClientNotes");
}

/// <summary>
/// Storage comes from the generic base, which is given no request type.
/// </summary>
public class ClientNoteRepository : AggregateRepository<ClientNoteIdentifier, ClientNoteAggregate, ClientNoteModel>, IClientNoteRepository
{
    public ClientNoteRepository(InsightsStore store)
        : base(store)
    {
    }
}
