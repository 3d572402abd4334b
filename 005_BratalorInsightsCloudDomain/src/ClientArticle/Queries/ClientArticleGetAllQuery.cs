/*
 * Paged listing filter for client articles: AccountId is required and checked again by the
 * handler, ClientId and ArticleId are optional, and PageParameters carries the continuation token.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Queries
{
    [Identifier("ClientArticles")]
    public class ClientArticleGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        [Required]
        public string AccountId { get; set; }

        public string ClientId { get; set; }

        public string ArticleId { get; set; }
    }
}
