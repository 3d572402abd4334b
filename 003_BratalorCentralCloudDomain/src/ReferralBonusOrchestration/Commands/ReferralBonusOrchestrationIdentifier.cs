/*
 * Carries the run id that the repository's rewind and terminate calls take from a command, plus an
 * ETag when one is supplied.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Commands
{
    /// <summary>
    /// Identifies one run in the ReferralBonusOrchestrations collection.
    /// </summary>
    public class ReferralBonusOrchestrationIdentifier : AggregateIdentifier
    {
        public ReferralBonusOrchestrationIdentifier() { }
        public ReferralBonusOrchestrationIdentifier(string id) { this.Id = id; }
        /// <summary>
        /// The id and ETag pair is the form for a change that has to match a stored copy.
        /// </summary>
        public ReferralBonusOrchestrationIdentifier(string id, string eTag) { this.Id = id; this.ETag = eTag; }

        /// <summary>
        /// The sealed override keeps subclasses from replacing the attribute-bound Id.
        /// </summary>
        [Identifier("ReferralBonusOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
