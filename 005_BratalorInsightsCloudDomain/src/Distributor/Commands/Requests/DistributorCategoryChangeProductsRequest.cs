using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Category change products request.
    /// </summary>
    public class DistributorCategoryChangeProductsRequest : IDistributorRequest
    {
        /// <summary>
        /// The identifiers.
        /// </summary>
        public IEnumerable<string> ProductIds { get; set; }
    }
}
