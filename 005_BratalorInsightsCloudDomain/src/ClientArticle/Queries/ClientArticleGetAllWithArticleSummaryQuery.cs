/*
 * Wraps a listing query; the handler runs it and joins each result to its article's summary.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Queries
{
    [Identifier("ClientArticles")]
    public class ClientArticleGetAllWithArticleSummaryQuery
    {
        [Required]
        public ClientArticleGetAllQuery Query { get; set; }
    }
}
