using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.WebClient.Domain.Distributor
{
    /// <summary>
    /// The Insights distributor calls that Central makes.
    /// </summary>
    public interface IDistributorWebClient
    {
        Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
