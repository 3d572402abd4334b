/*
 * Identifies an account aggregate by an Id, optionally with an ETag; Id carries the "Accounts"
 * identifier attribute and is sealed against further overrides.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands
{
    public class AccountIdentifier : AggregateIdentifier
    {
        public AccountIdentifier() { }

        public AccountIdentifier(string id)
        {
            Id = id;
        }

        public AccountIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public override sealed string Id { get; set; }
    }
}
