/*
 * Query holding an item Id and page parameters, with no Paged switch.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries
{
    public class ArticleProductItemGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public string ItemId { get; set; }
    }
}
