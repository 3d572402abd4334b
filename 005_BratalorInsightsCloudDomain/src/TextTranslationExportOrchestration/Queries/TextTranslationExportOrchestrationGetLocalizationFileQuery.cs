/*
 * Asks for the localization file of one export run, with Id tagged by the
 * TextTranslationExportOrchestrations identifier name.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Queries
{
    public class TextTranslationExportOrchestrationGetLocalizationFileQuery
    {
        [Identifier("TextTranslationExportOrchestrations")]
        public string Id { get; set; }
    }
}
