/*
 * Identifies an account by Id and an optional ETag, with constructors for no values, an id only,
 * or an id and an ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands
{
    public class AccountIdentifier : AggregateIdentifier
    {
        public AccountIdentifier()
        {
        }

        public AccountIdentifier(string id)
        {
            this.Id = id;
        }

        public AccountIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Uses the same collection name as AccountAggregate.Id.
        /// </summary>
        [Identifier(collectionName: "Accounts")]
        public sealed override string Id { get; set; }
    }
}
