/*
 * Holds the inputs for finding articles by question and result. QuestionId and Result are marked
 * Required for data-annotation validation, and Paged starts out true.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries
{
    public class ArticleQuestionResultGetArticlesQuery
    {
        public ArticleQuestionResultGetArticlesQuery() => Paged = true;

        public PageParametersModel PageParameters { get; set; }
        [Required]
        public string QuestionId { get; set; }
        [Required]
        public string Result { get; set; }
        public bool Paged { get; set; }
    }
}
