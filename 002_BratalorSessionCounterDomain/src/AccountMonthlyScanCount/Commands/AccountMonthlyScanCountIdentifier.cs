/*
 * Identifies one account period record by program id, account id and its own Id, with an optional
 * ETag inherited from AggregateIdentifier. Unlike the aggregate, it validates nothing, so null or
 * empty ids pass through until an aggregate setter or validator sees them.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands
{
    public class AccountMonthlyScanCountIdentifier : AggregateIdentifier
    {
        public AccountMonthlyScanCountIdentifier()
        {
        }

        public AccountMonthlyScanCountIdentifier(string programId, string accountId, string id)
        {
            this.ProgramId = programId;
            this.AccountId = accountId;
            this.Id = id;
        }

        /// <summary>
        /// The eTag is stored in the inherited ETag; the other two constructors leave it unset.
        /// </summary>
        public AccountMonthlyScanCountIdentifier(string programId, string accountId, string id, string eTag)
        {
            this.ProgramId = programId;
            this.AccountId = accountId;
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("Programs")]
        public string ProgramId { get; set; }

        [Identifier("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Because this override is sealed, derived identifiers cannot redefine Id.
        /// </summary>
        [Identifier("AccountMonthlyScanCounts")]
        public sealed override string Id { get; set; }
    }
}
