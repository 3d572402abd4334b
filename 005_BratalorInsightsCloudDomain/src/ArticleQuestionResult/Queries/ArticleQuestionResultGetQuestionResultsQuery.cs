/*
 * Holds the inputs for listing one article's question results. ArticleId is marked Required for
 * data-annotation validation, and Paged starts out true.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries
{
    public class ArticleQuestionResultGetQuestionResultsQuery
    {
        public ArticleQuestionResultGetQuestionResultsQuery() => Paged = true;

        public PageParametersModel PageParameters { get; set; }
        [Required]
        public string ArticleId { get; set; }
        public bool Paged { get; set; }
    }
}
