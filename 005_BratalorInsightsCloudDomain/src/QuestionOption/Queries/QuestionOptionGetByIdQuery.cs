/*
 * Looks up one question option by an Id marked Identifier("QuestionOptions"), with an optional
 * Language.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Queries
{
    public class QuestionOptionGetByIdQuery
    {
        [Identifier("QuestionOptions")]
        public string Id { get; set; }

        public string Language { get; set; }
    }
}
