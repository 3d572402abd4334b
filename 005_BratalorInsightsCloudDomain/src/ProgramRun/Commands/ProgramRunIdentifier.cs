namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands
{
    /// <summary>
    /// Program run identifier.
    /// </summary>
    public class ProgramRunIdentifier : ZettaVision.CloudCore.Domain.AggregateIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramRunIdentifier" /> class.
        /// </summary>
        public ProgramRunIdentifier()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramRunIdentifier" /> class.
        /// </summary>
        /// <param name="accountId">Account id.</param>
        /// <param name="id">Id.</param>
        public ProgramRunIdentifier(string accountId, string id)
        {
            // The account id scopes the run, so the same run id under another account is a
            // different run.
            AccountId = accountId;
            Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramRunIdentifier" /> class.
        /// </summary>
        /// <param name="accountId">Account id.</param>
        /// <param name="id">Id.</param>
        /// <param name="eTag">ETag.</param>
        public ProgramRunIdentifier(string accountId, string id, string eTag)
        {
            // This overload also carries an ETag, so a command built from it can be tied to the
            // version of the run it was read from.
            AccountId = accountId;
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Gets or sets the account id.
        /// </summary>
        [ZettaVision.CloudCore.Domain.Identifier("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [ZettaVision.CloudCore.Domain.Identifier("ProgramRuns")]
        public sealed override string Id { get; set; }
    }
}
