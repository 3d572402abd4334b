/*
 * Holds the article name to look up, marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleGetByNameQuery
    {
        [Required]
        public string Name { get; set; }

        public ArticleGetByNameQuery()
        {
        }
    }
}
