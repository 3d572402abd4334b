/*
 * Lists questions by an optional set of ids and carries no paging parameters, unlike
 * QuestionGetAllQuery, which has PageParameters.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    [Identifier("Questions")]
    public class QuestionGetAllWithoutPagingQuery
    {
        #region Properties

        public IEnumerable<string> Ids { get; set; }

        #endregion
    }
}
