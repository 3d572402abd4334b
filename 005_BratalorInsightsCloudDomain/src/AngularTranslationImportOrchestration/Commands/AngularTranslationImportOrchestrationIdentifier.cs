/*
 * Identifies one import orchestration by Id and an optional ETag, and can be built empty, from an
 * id, or from an id and ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands
{
    public class AngularTranslationImportOrchestrationIdentifier : AggregateIdentifier
    {
        public AngularTranslationImportOrchestrationIdentifier()
        {
        }

        public AngularTranslationImportOrchestrationIdentifier(string id)
        {
            this.Id = id;
        }

        public AngularTranslationImportOrchestrationIdentifier(string id, string eTag)
        {
            this.Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Id is sealed, so subclasses cannot override it, and its Identifier attribute names
        /// AngularTranslationImportOrchestrations.
        /// </summary>
        [Identifier("AngularTranslationImportOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
