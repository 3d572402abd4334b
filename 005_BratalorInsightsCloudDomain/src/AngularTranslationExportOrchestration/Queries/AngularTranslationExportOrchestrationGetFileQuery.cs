/*
 * Query for an export orchestration's file, carrying only the Id tagged with the
 * AngularTranslationExportOrchestrations identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Queries
{
    public class AngularTranslationExportOrchestrationGetFileQuery
    {
        [Identifier("AngularTranslationExportOrchestrations")]
        public string Id { get; set; }
    }
}
