using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.WebClient.Domain.Distributor
{
    /// <summary>
    /// The Lucid distributor calls that Central makes.
    /// </summary>
    public interface IDistributorWebClient
    {
        Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
