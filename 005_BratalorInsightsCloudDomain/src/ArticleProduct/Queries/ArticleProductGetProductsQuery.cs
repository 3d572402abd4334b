/*
 * Query keyed by one required article Id, with optional page parameters.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Queries
{
    public class ArticleProductGetProductsQuery
    {
        public ArticleProductGetProductsQuery()
        {
            // Paged starts as true, so a caller that wants it false must set it after
            // construction.
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Id of the article
        /// </summary>
        [Required]
        public string ArticleId { get; set; }

        public bool Paged { get; set; }

    }
}
