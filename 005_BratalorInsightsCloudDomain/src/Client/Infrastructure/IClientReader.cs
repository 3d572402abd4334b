/*
 * Declares read-side access for clients: a lookup by id, a paged listing, and a count returned as
 * a CountResultModel. The client query handler repeats the first two signatures but answers the
 * count query with a plain long.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Infrastructure
{
    public interface IClientReader
    {
        Task<ClientModel> HandleAsync(ClientGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default);
        Task<CountResultModel> HandleAsync(ClientGetCountQuery query, CancellationToken cancellationToken = default);
    }
}
