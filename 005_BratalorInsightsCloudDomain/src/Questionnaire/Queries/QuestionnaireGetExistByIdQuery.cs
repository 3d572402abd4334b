/*
 * Asks about a questionnaire by id alone, carrying no other field.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Queries
{
    public class QuestionnaireGetExistByIdQuery
    {
        [Identifier("Questionnaires")] public string Id { get; set; }
    }
}
