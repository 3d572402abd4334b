/*
 * Identifies one cached customer deposit by id and an optional ETag; the constructors differ only
 * in which of the two values they assign.
 */
using ZettaVision.CloudCore.Domain;
using System.Text.Json.Serialization;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Commands
{
    public class CachedCustomerDepositIdentifier : AggregateIdentifier
    {
        public CachedCustomerDepositIdentifier()
        {
        }

        public CachedCustomerDepositIdentifier(string id)
        {
            Id = id;
        }

        public CachedCustomerDepositIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Uses the CachedCustomerDeposits name, which the deposit queries also use.
        /// </summary>
        [Identifier("CachedCustomerDeposits")]
        public sealed override string Id { get; set; }
    }
}
