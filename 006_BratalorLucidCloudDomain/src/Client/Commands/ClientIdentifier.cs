/*
 * Identifies one client by account id and client id, with an optional ETag from
 * AggregateIdentifier. The three constructors differ only in how many of these values they fill.
 * Id overrides the base property and is sealed.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands
{
    public class ClientIdentifier : AggregateIdentifier
    {
        public ClientIdentifier()
        { }

        public ClientIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public ClientIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public sealed override string Id { get; set; }
    }
}
