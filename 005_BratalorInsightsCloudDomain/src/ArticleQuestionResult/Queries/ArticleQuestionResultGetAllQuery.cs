/*
 * Carries the filters and paging settings for listing article question results. The constructor
 * sets Paged to true, so it stays true unless a caller sets it to false.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Queries
{
    [Identifier("ArticleQuestionResults")]
    public class ArticleQuestionResultGetAllQuery
    {
        public ArticleQuestionResultGetAllQuery() => Paged = true;

        public PageParametersModel PageParameters { get; set; }
        public string QuestionId { get; set; }
        public string Result { get; set; }
        public IEnumerable<string> QuestionIdAndResults { get; set; }
        public string ArticleId { get; set; }
        public IEnumerable<string> ArticleIds { get; set; }
        public bool Paged { get; set; }
    }
}
