/*
 * Carries the product id list that the handler forwards, with the article id, to the article
 * product handler.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Commands.Requests
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class ArticleChangeProductIdsRequest : IArticleRequest
    {
        [Required]
        public IEnumerable<string> ProductIds { get; set; }
    }
}
