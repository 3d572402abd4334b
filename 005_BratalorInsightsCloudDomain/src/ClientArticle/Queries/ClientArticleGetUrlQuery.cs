/*
 * Asks for a client article's portal link; Id must hold a client id and an article id joined by a
 * dot.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Queries
{
    public class ClientArticleGetUrlQuery
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }
    }
}
