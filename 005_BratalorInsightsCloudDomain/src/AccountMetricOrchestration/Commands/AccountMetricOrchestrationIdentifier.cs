namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands
{
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    /// Defines the <see cref="AccountMetricOrchestrationIdentifier" />.
    /// </summary>
    public class AccountMetricOrchestrationIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        public AccountMetricOrchestrationIdentifier()
        {
        }

        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        /// <param name="id">The id.</param>
        public AccountMetricOrchestrationIdentifier(string id)
        {
            // The eTag overload below also sets ETag for optimistic concurrency; this overload
            // leaves ETag unset.
            this.Id = id;
        }

        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="eTag">The eTag.</param>
        public AccountMetricOrchestrationIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [Identifier("AccountMetricOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
