using Bratalor.Lucid.Cloud.Domain.ClientGroup.Models;
using Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.WebClient.Domain.ClientGroup
{
    /// <summary>
    /// The Lucid client group calls that Central makes.
    /// </summary>
    public interface IClientGroupWebClient
    {
        Task<PagedResult<ClientGroupSummaryModel>> HandleAsync(ClientGroupGetAllSummariesQuery query, CancellationToken cancellationToken = default);
    }
}
