/*
 * Read contract for client groups that takes the same query objects as the query handler. A by-id
 * lookup yields one model and get-all yields one PagedResult page.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Infrastructure;

public interface IClientGroupReader
{
    Task<ClientGroupModel> HandleAsync(
        ClientGroupGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<ClientGroupModel>> HandleAsync(
        ClientGroupGetAllQuery query,
        CancellationToken cancellationToken = default);
}
