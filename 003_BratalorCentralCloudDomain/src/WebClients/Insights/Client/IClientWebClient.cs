using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.WebClient.Domain.Client
{
    /// <summary>
    /// The Insights client calls that Central makes.
    /// </summary>
    public interface IClientWebClient
    {
        Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
