/*
 * Carries the id, and optionally the ETag, that name one stored import orchestration run, so that
 * commands and reads can point at it.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands
{
    /// <summary>
    /// Identifies one run in the SubscriptionServiceCreditNetSuiteImportOrchestrations collection.
    /// </summary>
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier : AggregateIdentifier
    {
        public SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier() { }
        public SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier(string id) { this.Id = id; }
        /// <summary>
        /// Only this overload sets the inherited ETag; the other two leave it unset.
        /// </summary>
        public SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier(string id, string eTag) { this.Id = id; this.ETag = eTag; }

        /// <summary>
        /// The attribute binds Id to the named collection, and sealing the override keeps derived
        /// identifiers from changing that binding.
        /// </summary>
        [Identifier("SubscriptionServiceCreditNetSuiteImportOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
