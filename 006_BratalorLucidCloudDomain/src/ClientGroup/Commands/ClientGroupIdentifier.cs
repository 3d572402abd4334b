/*
 * Identifies a client group by account id and group id, with an optional ETag; each of the three
 * constructors sets more of these than the one before.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands
{
    public class ClientGroupIdentifier  : AggregateIdentifier
    {
        public ClientGroupIdentifier() {}
        public ClientGroupIdentifier(string accountId, string id) { AccountId = accountId; Id = id; }
        public ClientGroupIdentifier(string accountId, string id, string eTag) { AccountId = accountId; Id = id; ETag = eTag; }
        
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Id overrides the base property and is sealed, so derived classes cannot override it
        /// again.
        /// </summary>
        [Identifier("ClientGroups")]
        public override sealed string Id { get; set; }
    }
}
