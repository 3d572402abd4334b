using Bratalor.Lucid.Cloud.Domain.AccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.WebClient.Domain.AccountMetric
{
    /// <summary>
    /// The Lucid account metric calls that Central makes.
    /// </summary>
    public interface IAccountMetricWebClient
    {
        Task<PagedResult<AccountMetricModel>> HandleAsync(AccountMetricGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
