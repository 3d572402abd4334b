/*
 * Asks for one question option's events, a page at a time. The class is marked
 * Identifier("Events") and Id is marked Identifier("QuestionOptions"); OrderReversed starts false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Queries
{
    [Identifier("Events")]
    public class QuestionOptionGetAllEventsQuery
    {
        public QuestionOptionGetAllEventsQuery()
        {
            OrderReversed = false;
        }

        [Identifier("QuestionOptions")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }

        public bool OrderReversed { get; set; }
    }
}
