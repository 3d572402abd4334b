/*
 * Requests a questionnaire by id with a client context and a language. Its version is nullable, so
 * it may be left unset.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Queries
{
    public class QuestionnaireGetByIdWithDetailsQuery
    {
        [Identifier("Questionnaires")]
        public string Id { get; set; }
        public ClientContextModel ClientContext { get; set; }

        public int? Version { get; set; }

        public string Language { get; set; }
    }
}
