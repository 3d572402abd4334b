/*
 * Minimal read access to clients: one lookup by id and one paged listing, with the overload chosen
 * by query type.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Infrastructure;

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;

public interface IClientReader
{
    Task<ClientModel> HandleAsync(
        ClientGetByIdQuery query,
        CancellationToken cancellationToken = default);

    Task<PagedResult<ClientModel>> HandleAsync(
        ClientGetAllQuery query,
        CancellationToken cancellationToken = default);
}
