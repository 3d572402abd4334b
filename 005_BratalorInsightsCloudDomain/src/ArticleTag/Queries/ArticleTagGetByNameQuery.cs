/*
 * Asks for one tag by exact name, which the handler searches for page by page.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Queries
{
    public class ArticleTagGetByNameQuery
    {
        [Required]
        public string Name { get; set; }
    }
}
