/*
 * Addresses one month metric record by account id and record id, with an optional ETag inherited
 * from AggregateIdentifier. All properties are publicly settable, which lets the command handler
 * clear ETag. Id overrides the base property and is sealed against further overrides.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands
{
    public class AccountMonthMetricIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Leaves AccountId, Id and ETag unset.
        /// </summary>
        public AccountMonthMetricIdentifier()
        {
        }

        public AccountMonthMetricIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public AccountMonthMetricIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        [Identifier("AccountMonthMetrics")]
        public override sealed string Id { get; set; }
    }
}
