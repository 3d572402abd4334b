/*
 * Wraps an ArticleGetAllQuery with the account and client ids, both marked Required, and two
 * nullable flags.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleGetAllWithClientArticleSummaryQuery
    {
        public ArticleGetAllWithClientArticleSummaryQuery()
        {
            // The initializer replaces the Paged = true set by the ArticleGetAllQuery constructor,
            // so the nested query starts unpaged.
            this.GetAllQuery = new ArticleGetAllQuery()
                {
                    Paged = false,
                };
        }

        public ArticleGetAllQuery GetAllQuery { get; set; }

        [Required]
        public string AccountId { get; set; }

        [Required]
        public string ClientId { get; set; }

        public bool? Sent { get; set; }

        public bool? Recommended { get; set; }
    }
}
