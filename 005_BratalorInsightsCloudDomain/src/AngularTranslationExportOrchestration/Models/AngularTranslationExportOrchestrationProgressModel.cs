/*
 * Progress model for export runs; it declares no members.
 */
namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Models
{
    public class AngularTranslationExportOrchestrationProgressModel
    {
    }
}
