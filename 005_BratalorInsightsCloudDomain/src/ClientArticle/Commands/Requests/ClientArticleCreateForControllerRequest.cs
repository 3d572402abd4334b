/*
 * Gives the input shape for creating a client article: two required ids and a message of at most
 * 600 characters, with no SendEmail flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests
{
    public class ClientArticleCreateForControllerRequest
    {
        public ClientArticleCreateForControllerRequest()
        {
        }

        [Required]
        public string ClientId { get; set; }

        [Required]
        public string ArticleId { get; set; }

        [MaxLength(600)]
        public string Message { get; set; }
    }
}
