/*
 * Aggregate identifier for setup orchestrations: the constructors set Id alone or Id with ETag,
 * and the parameterless one sets neither. Id overrides the base property as sealed and carries the
 * SetupOrchestrations identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Commands
{
    public class SetupOrchestrationIdentifier: AggregateIdentifier
    {
        #region Constructors
        public SetupOrchestrationIdentifier() { }

        public SetupOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public SetupOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }
        #endregion

        #region Public Properties

        [Identifier("SetupOrchestrations")]
        public sealed override string Id { get; set; }

        #endregion
    }
}
