/*
 * Identifier for a translation export orchestration aggregate, whose sealed Id is tagged with the
 * TextTranslationExportOrchestrations identifier name and which can also carry an ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands
{
    public class TextTranslationExportOrchestrationIdentifier : AggregateIdentifier
    {
        #region Properties

        [Identifier("TextTranslationExportOrchestrations")]
        public sealed override string Id { get; set; }
        #endregion

        #region  Constructors

        public TextTranslationExportOrchestrationIdentifier()
        {
        }

        public TextTranslationExportOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Sets the ETag along with the Id for calls that must name a specific stored version.
        /// </summary>
        public TextTranslationExportOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        #endregion
    }
}
