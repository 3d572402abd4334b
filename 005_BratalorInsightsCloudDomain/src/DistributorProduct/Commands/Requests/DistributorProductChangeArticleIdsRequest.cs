using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// Replaces the articles linked to the product.
    /// </summary>
    public class DistributorProductChangeArticleIdsRequest : IDistributorProductRequest
    {
        public IEnumerable<string> ArticleIds { get; set; }
    }
}
