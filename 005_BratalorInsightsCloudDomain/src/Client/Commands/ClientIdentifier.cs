/*
 * Addresses one client by account id and client id, with an optional ETag from the base
 * AggregateIdentifier; the Identifier attributes match those on ClientAggregate.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands
{
 public class ClientIdentifier : AggregateIdentifier
  {
     public ClientIdentifier()
        {
        }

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

        /// <summary>
        /// Sealed, so no subclass can override Id again.
        /// </summary>
        [Identifier("Clients")]
        public sealed override string Id { get; set; }
    }
}
