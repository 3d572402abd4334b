/*
 * Names one text translation import run. Id carries the TextTranslationImportOrchestrations
 * identifier attribute, and only the two-argument constructor also sets the ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands
{
    public class TextTranslationImportOrchestrationIdentifier : AggregateIdentifier
    {
        public TextTranslationImportOrchestrationIdentifier()
        {
        }

        public TextTranslationImportOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public TextTranslationImportOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("TextTranslationImportOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
