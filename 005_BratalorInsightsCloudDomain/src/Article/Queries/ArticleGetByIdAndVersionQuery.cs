/*
 * Names one article by an id marked with Identifier("Articles") and a Version marked Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Article.Queries
{
    public class ArticleGetByIdAndVersionQuery
    {
        [Identifier("Articles")]
        public string Id { get; set; }

        [Required]
        public int Version { get; set; }

        public ArticleGetByIdAndVersionQuery()
        {
        }
    }
}
