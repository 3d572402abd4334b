/*
 * Asks for one version of a questionnaire result, keyed by account, client, result id and version
 * number, each tagged with its collection name.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries
{
    public class QuestionnaireResultGetByIdAndVersionQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string ClientId { get; set; }

        [Identifier("QuestionnaireResults")]
        public string Id { get; set; }

        [Identifier("Versions")]
        public int Version { get; set; }
    }
}
