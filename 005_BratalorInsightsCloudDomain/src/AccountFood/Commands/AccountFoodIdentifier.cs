/*
 * Identifies an account food by account and item Id, with an optional ETag; the Identifier
 * attributes tie each part to the Accounts and AccountFoods names.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands
{
    public class AccountFoodIdentifier : AggregateIdentifier
    {
        public AccountFoodIdentifier()
        {
        }

        public AccountFoodIdentifier(string accountId, string id)
        {
            AccountId = accountId;
            Id = id;
        }

        public AccountFoodIdentifier(string accountId, string id, string eTag)
        {
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Sealed override, so subclasses cannot redefine Id.
        /// </summary>
        [Identifier("AccountFoods")]
        public override sealed string Id { get; set; }
    }
}
