/*
 * Requests one questionnaire by its id, with a language value carried alongside.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Queries
{
    public class QuestionnaireGetByIdQuery
    {
        [Identifier("Questionnaires")]
        public string Id { get; set; }
        public string Language { get; set; }
    }
}
