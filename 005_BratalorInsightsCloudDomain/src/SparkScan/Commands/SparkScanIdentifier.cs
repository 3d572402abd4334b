/*
 * Identifies a scan aggregate by account, client and scan id, plus an ETag that the update
 * handlers require for concurrency-checked loads and saves.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands
{
    public class SparkScanIdentifier : AggregateIdentifier
    {
        public SparkScanIdentifier()
        {
        }

        /// <summary>
        /// Leaves ETag unset; it suits lookups that need no concurrency check.
        /// </summary>
        public SparkScanIdentifier(string accountId, string clientId, string id)
        {
            this.AccountId = accountId;
            this.ClientId = clientId;
            this.Id = id;
        }

        public SparkScanIdentifier(string accountId, string clientId, string id, string eTag)
        {
            this.AccountId = accountId;
            this.ClientId = clientId;
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Each key part is tagged with a collection name: Accounts, Clients and SparkScans.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("Clients")]
        public string ClientId { get; set; }

        /// <summary>
        /// The base Id is overridden and sealed, so derived types cannot redefine it.
        /// </summary>
        [Identifier("SparkScans")]
        public sealed override string Id { get; set; }
    }
}
