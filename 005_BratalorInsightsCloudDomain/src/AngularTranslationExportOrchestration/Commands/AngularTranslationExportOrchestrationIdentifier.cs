/*
 * Identifies one Angular translation export orchestration aggregate. It can be built empty, from
 * an id, or from an id with an ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands
{
    public class AngularTranslationExportOrchestrationIdentifier : AggregateIdentifier
    {
        public AngularTranslationExportOrchestrationIdentifier()
            : base()
        {
        }

        public AngularTranslationExportOrchestrationIdentifier(string id)
        {
            this.Id = id;
        }

        public AngularTranslationExportOrchestrationIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// The attribute ties Id to "AngularTranslationExportOrchestrations", and the sealed
        /// override stops subclasses from overriding it again.
        /// </summary>
        [Identifier( "AngularTranslationExportOrchestrations")]
        public override sealed string Id { get; set; }
    }
}
