using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands
{
    /// <summary>
    /// Identifier for <see cref="OrchestrationModel"/>
    /// </summary>
    public class SetupOrchestrationIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetupOrchestrationIdentifier"/> class.
        /// </summary>
        public SetupOrchestrationIdentifier()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetupOrchestrationIdentifier"/> class.
        /// </summary>
        /// <param name="id">Id</param>
        public SetupOrchestrationIdentifier(string id) => Id = id;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetupOrchestrationIdentifier"/> class.
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="eTag">ETag</param>
        public SetupOrchestrationIdentifier(string id, string eTag)
        {
            // The ETag is carried with the id so that a later write can be matched against the
            // stored version.
            Id = id;
            ETag = eTag;
        }

        /// <inheritdoc/>
        [Identifier("SetupOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
