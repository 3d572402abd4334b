/*
 * Query naming a distributor and a product, both marked Required, with optional page parameters;
 * Paged is true unless the caller sets it false after construction.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries
{
    public class ArticleProductGetArticlesQuery
    {
        public ArticleProductGetArticlesQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        [Required]
        public string DistributorId { get; set; }

        [Required]
        public string ProductId { get; set; }

        public bool Paged { get; set; }
    }
}
