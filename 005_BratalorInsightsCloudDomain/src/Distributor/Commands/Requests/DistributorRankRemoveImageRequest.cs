using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Remove image for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorRankRemoveImageRequest : IDistributorRequest
    {
    }
}
