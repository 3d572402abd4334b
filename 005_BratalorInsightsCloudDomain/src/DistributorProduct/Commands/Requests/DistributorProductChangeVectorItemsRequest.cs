using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Replaces the vector items linked to the product.
    /// </summary>
    public class DistributorProductChangeVectorItemsRequest : IDistributorProductRequest
    {
        public IEnumerable<string> VectorItemIds { get; set; }
    }
}
