/*
 * Names the account, client and questionnaire to use when building a sample questionnaire result.
 * Each key is tagged with a collection name.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries
{
    public class QuestionnaireResultGetSampleQuery
    {
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string ClientId { get; set; }

        [Identifier("QuestionnaireResults")]
        public string Id { get; set; }
    }
}
