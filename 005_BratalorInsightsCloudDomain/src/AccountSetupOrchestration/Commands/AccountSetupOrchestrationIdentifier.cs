using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands
{
    /// <summary>
    /// The orchestration aggregate identifier.
    /// </summary>
    /// <seealso cref="AggregateIdentifier" />
    public class AccountSetupOrchestrationIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountSetupOrchestrationIdentifier"/> class.
        /// </summary>
        public AccountSetupOrchestrationIdentifier() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountSetupOrchestrationIdentifier"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public AccountSetupOrchestrationIdentifier(string id) => Id = id;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountSetupOrchestrationIdentifier"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="eTag">The e tag.</param>
        public AccountSetupOrchestrationIdentifier(string id, string eTag)
        {
            // Both values are kept together; the ETag carries the version this identifier was read
            // at.
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        [ZettaVision.CloudCore.Domain.Identifier("AccountSetupOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
