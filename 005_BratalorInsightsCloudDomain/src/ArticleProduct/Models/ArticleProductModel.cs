/*
 * Stored shape of one article-product link: a required distributor id and product id paired with a
 * required article id, plus the Id, ETag and AggregateInfo members of IAggregateModel.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Models
{
    public class ArticleProductModel : IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string DistributorId { get; set; }
        [Required]
        public string ProductId { get; set; }

        [Required]
        public string ArticleId { get; set; }

    }
}
