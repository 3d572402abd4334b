using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for the products of a distributor region.
    /// </summary>
    public class DistributorRegionChangeProductsRequest : IDistributorRequest
    {
        /// <summary>
        /// List of Ids.
        /// </summary>
        public IEnumerable<string> ProductIds { get; set; }
    }
}
