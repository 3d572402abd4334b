using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change upload image for a <see cref="DistributorRank"/>.
    /// </summary>
    public class DistributorRankChangeImageRequest : IDistributorRequest
    {
        /// <summary>
        /// Image information.
        /// </summary>
        public MasterAndHtmlImageModel Image { get; set; }
    }
}
