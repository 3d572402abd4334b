/*
 * Holds one account's scan and client counts for one period under a program, keyed by three string
 * ids that pass RequiredStringValidator in their setters. The public constructor builds a new
 * record from an identifier and a create request. Apply later overwrites every count from another
 * create request, so stored values are replaced, not summed. The ids are set only at construction;
 * Apply never touches them.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands.Requests;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Aggregate
{
    public class AccountMonthlyScanCountAggregate : IAggregate
    {
        private string accountId;
        private string id;
        private string programId;

        /// <summary>
        /// Leaves all ids null and every count zero. It is the only way to get an instance without
        /// passing the id setters' validation.
        /// </summary>
        private AccountMonthlyScanCountAggregate()
        {
        }

        public AccountMonthlyScanCountAggregate(AccountMonthlyScanCountIdentifier identifier, AccountMonthlyScanCountCreateRequest request)
        {
            // Each id goes through its property rather than its field, so it is validated before
            // being stored. If validation throws, construction fails before any count is copied.
            this.ProgramId = identifier.ProgramId;
            this.AccountId = identifier.AccountId;
            this.Id = identifier.Id;

            // Counts are copied as they are, with no range check, so zero or negative values are
            // kept.
            this.ScanCount = request.ScanCount;
            this.ClientCount = request.ClientCount;
            this.TotalClientCount = request.TotalClientCount;
            this.TotalScanCount = request.TotalScanCount;
            this.EvoxScanCount = request.EvoxScanCount;
            this.EliteScanCount = request.EliteScanCount;
            this.SelectScanCount = request.SelectScanCount;
            this.BalanceScanCount = request.BalanceScanCount;
            this.CompassScanCount = request.CompassScanCount;
            this.TotalEvoxScanCount = request.TotalEvoxScanCount;
            this.TotalEliteScanCount = request.TotalEliteScanCount;
            this.TotalSelectScanCount = request.TotalSelectScanCount;
            this.TotalBalanceScanCount = request.TotalBalanceScanCount;
            this.TotalCompassScanCount = request.TotalCompassScanCount;
        }

        /// <summary>
        /// All three ids share this pattern: the backing field changes only after
        /// RequiredStringValidator.Validate returns.
        /// </summary>
        [Identifier("Programs")]
        public string ProgramId
        {
            get => this.programId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.ProgramId));
                this.programId = value;
            }
        }

        [Identifier("Accounts")]
        public string AccountId
        {
            get => this.accountId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.AccountId));
                this.accountId = value;
            }
        }

        [Identifier("AccountMonthlyScanCounts")]
        public string Id
        {
            get => this.id;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        /// <summary>
        /// These are plain auto-properties with no validation. Each count has a per-period value
        /// and a Total counterpart, and both come straight from the request.
        /// </summary>
        public int ClientCount { get; set; }
        public int ScanCount { get; set; }
        public int TotalClientCount { get; set; }
        public int TotalScanCount { get; set; }
        public int EvoxScanCount { get; set; }
        public int TotalEvoxScanCount { get; set; }
        public int EliteScanCount { get; set; }
        public int TotalEliteScanCount { get; set; }
        public int SelectScanCount { get; set; }
        public int TotalSelectScanCount { get; set; }
        public int BalanceScanCount { get; set; }
        public int TotalBalanceScanCount { get; set; }
        public int CompassScanCount { get; set; }
        public int TotalCompassScanCount { get; set; }

        /// <summary>
        /// The request replaces the stored values. For example, a stored ScanCount of 10 followed
        /// by Apply with ScanCount 3 gives 3, not 13. A new count field must be added here and to
        /// the constructor, or it will never be updated.
        /// </summary>
        public void Apply(AccountMonthlyScanCountCreateRequest request)
        {
            this.ScanCount = request.ScanCount;
            this.ClientCount = request.ClientCount;
            this.TotalScanCount = request.TotalScanCount;
            this.TotalClientCount = request.TotalClientCount;
            this.EvoxScanCount = request.EvoxScanCount;
            this.EliteScanCount = request.EliteScanCount;
            this.SelectScanCount = request.SelectScanCount;
            this.BalanceScanCount = request.BalanceScanCount;
            this.CompassScanCount = request.CompassScanCount;
            this.TotalEvoxScanCount = request.TotalEvoxScanCount;
            this.TotalEliteScanCount = request.TotalEliteScanCount;
            this.TotalSelectScanCount = request.TotalSelectScanCount;
            this.TotalBalanceScanCount = request.TotalBalanceScanCount;
            this.TotalCompassScanCount = request.TotalCompassScanCount;
        }
    }
}
