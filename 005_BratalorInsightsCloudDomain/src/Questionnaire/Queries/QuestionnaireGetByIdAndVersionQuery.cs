/*
 * Selects one questionnaire version by id and numeric version, tagged "Questionnaires" and
 * "Versions", with an optional language.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Queries
{
    public class QuestionnaireGetByIdAndVersionQuery
    {
        [Identifier("Questionnaires")]
        public string Id { get; set; }
        [Identifier("Versions")]
        public int Version { get; set; }
        public string Language { get; set; }
    }
}
