/*
 * Client group queries, chosen by overload on the query type. Summaries and full models are listed
 * as PagedResult pages. Lookups by id, by name and by id with details each return a single model.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries;

public interface IClientGroupQueryHandler
{
    Task<PagedResult<ClientGroupSummaryModel>> HandleAsync(ClientGroupGetAllSummariesQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<ClientGroupModel>> HandleAsync(ClientGroupGetAllQuery query, CancellationToken cancellationToken = default);
    Task<ClientGroupWithDetailsModel> HandleAsync(ClientGroupGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<ClientGroupModel> HandleAsync(ClientGroupGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<ClientGroupModel> HandleAsync(ClientGroupGetByNameQuery query, CancellationToken cancellationToken = default);
}
