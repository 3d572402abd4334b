/*
 * Declares the read side for clients, with one overload per query type, so the method is chosen by
 * the query object passed in. List queries return PagedResult pages, but favorite summaries come
 * back as a plain enumerable with no paging. Single lookups return one model by id, user id or
 * email. Event queries page through the client aggregate's events.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Queries;

public interface IClientQueryHandler
{
    Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ClientSummaryModel>> HandleAsync(ClientGetAllSummariesQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<ClientSummaryModel>> HandleAsync(ClientGetAllFavoriteSummariesQuery query, CancellationToken cancellationToken = default);
    Task<ClientSummaryModel> HandleAsync(ClientGetSummaryByIdQuery query, CancellationToken cancellationToken = default);
    Task<ClientModel> HandleAsync(ClientGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<ClientModel> HandleAsync(ClientGetByUserIdQuery query, CancellationToken cancellationToken = default);
    Task<ClientModel> HandleAsync(ClientGetByEmailQuery query, CancellationToken cancellationToken = default);
    Task<ClientWithDetailsModel> HandleAsync(ClientGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventModel>> HandleAsync(ClientGetAllEventsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ClientGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// The two remote queries are synchronous and take no cancellation token, so an implementation
    /// cannot await I/O here without blocking.
    /// </summary>
    ClientRemoteAuthorizationTokenModel Handle(ClientGetRemoteAuthorizationTokenQuery query);
    ClientRemoteLinkInviteUrlModel Handle(ClientGetRemoteLinkInviteUrlQuery query);
    Task<ClientRemoteCreateOptionsModel> HandleAsync(ClientGetRemoteCreateOptionsQuery query, CancellationToken cancellationToken = default);
}
