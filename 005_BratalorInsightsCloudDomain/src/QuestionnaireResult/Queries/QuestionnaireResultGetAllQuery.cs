/*
 * Asks for one page of questionnaire results for a client within an account. The Identifier
 * attributes tag each key with a collection name.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries
{
    [Identifier("QuestionnaireResults")]
    public class QuestionnaireResultGetAllQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string ClientId { get; set; }

        public PageParametersModel PageParameters { get; set; }
    }
}
