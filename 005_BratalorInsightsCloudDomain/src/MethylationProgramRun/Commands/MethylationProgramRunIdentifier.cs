namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands
{
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    /// Represents a unique identifier for a MethylationProgramRun.
    /// </summary>
    public class MethylationProgramRunIdentifier : AggregateIdentifier
    {

        /// <summary>
        /// Initializes an instance of the <see cref="MethylationProgramRunIdentifier" /> class.
        /// </summary>
        public MethylationProgramRunIdentifier()
        {

        }

        /// <summary>
        /// Initializes an instance of the <see cref="MethylationProgramRunIdentifier" /> class.
        /// </summary>
        /// <param name="accountId">The AccountId.</param>
        /// <param name="id">The Id.</param>
        public MethylationProgramRunIdentifier(string accountId, string id)
        {
            this.AccountId = accountId;
            this.Id = id;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="MethylationProgramRunIdentifier" /> class.
        /// </summary>
        /// <param name="accountId">The AccountId.</param>
        /// <param name="id">The Id.</param>
        /// <param name="eTag">The ETag</param>
        public MethylationProgramRunIdentifier(string accountId, string id, string eTag)
        {
            // Use this overload for change commands, whose handlers reject a missing ETag.
            this.AccountId = accountId;
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Gets or sets the AccountId.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [Identifier("MethylationProgramRuns")]
        public override sealed string Id { get; set; }
    }
}
