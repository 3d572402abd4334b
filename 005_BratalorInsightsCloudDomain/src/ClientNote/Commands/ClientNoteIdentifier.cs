/*
 * Addresses one client note by account, client and note id, with an optional ETag from the base
 * AggregateIdentifier. The create handler fills Id itself, while the change handler requires all
 * four values, so the four-argument constructor suits change commands.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Commands
{
    public class ClientNoteIdentifier : AggregateIdentifier
    {
        public ClientNoteIdentifier()
        {
        }

        public ClientNoteIdentifier(string accountId, string clientId, string id)
        {
            AccountId = accountId;
            ClientId = clientId;
            Id = id;
        }

        public ClientNoteIdentifier(string accountId, string clientId, string id, string eTag)
        {
            AccountId = accountId;
            ClientId = clientId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string ClientId { get; set; }

        [Identifier("ClientNotes")]
        public sealed override string Id { get; set; }
    }
}
