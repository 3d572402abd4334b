/*
 * Locates a service group by account id and group id, with an optional ETag from the base
 * identifier. On create the group id stays empty until the command handler assigns one, and the
 * attributes label each key's collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands
{
    public class AccountServiceGroupIdentifier : AggregateIdentifier
    {
        public AccountServiceGroupIdentifier()
        {
        }

        public AccountServiceGroupIdentifier(
            string accountId,
            string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public AccountServiceGroupIdentifier(
            string accountId,
            string id,
            string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("AccountServiceGroups")]
        public override sealed string Id { get; set; }
    }
}
