/*
 * Identifies a questionnaire result by account, client and id, with an ETag set only by the
 * four-argument constructor; the Identifier attributes tag each part with the same names the
 * aggregate's matching properties use.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands
{
    public class QuestionnaireResultIdentifier
        : AggregateIdentifier
    {
        public QuestionnaireResultIdentifier()
        {
        }

        public QuestionnaireResultIdentifier(string? accountId, string? clientId, string? id)
        {
            AccountId = accountId;
            ClientId = clientId;
            Id = id;
        }

        public QuestionnaireResultIdentifier(string? accountId, string? clientId, string? id, string? eTag)
        {
            AccountId = accountId;
            ClientId = clientId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string? AccountId { get; set; }

        [Identifier("Clients")]
        public string? ClientId { get; set; }

        /// <summary>
        /// Overrides the base Id and is sealed, so subclasses cannot override it again.
        /// </summary>
        [Identifier("QuestionnaireResults")]
        public sealed override string? Id { get; set; }
    }
}
