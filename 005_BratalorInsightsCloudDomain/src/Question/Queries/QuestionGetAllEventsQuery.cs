/*
 * Carries the inputs for reading one question's events: which question by Id, which page of
 * events, and whether the order is reversed.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    [Identifier("Events")]
    public class QuestionGetAllEventsQuery
    {
        #region Constructors

        public QuestionGetAllEventsQuery()
        {
            // Ordering starts unreversed, so callers must set OrderReversed to true to get the
            // reverse order.
            this.OrderReversed = false;
        }

        #endregion

        #region Properties

        [Identifier("Questions")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }

        #endregion
    }
}
