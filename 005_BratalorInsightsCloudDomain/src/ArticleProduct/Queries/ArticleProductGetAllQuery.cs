/*
 * Carries the filters for listing article-product records (distributor, product, article, a set of
 * distributor-product ids) together with page parameters.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries
{
    [Identifier("ArticleProducts")]
    public class ArticleProductGetAllQuery
    {
        public ArticleProductGetAllQuery()
        {
            // Paged starts as true, so a caller that wants it false must set it after
            // construction.
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public string DistributorId { get; set; }

        public string ProductId { get; set; }

        public string ArticleId { get; set; }

        public bool Paged { get; set; }

        public IEnumerable<string> DistributorProductIds { get; set; }
    }
}
