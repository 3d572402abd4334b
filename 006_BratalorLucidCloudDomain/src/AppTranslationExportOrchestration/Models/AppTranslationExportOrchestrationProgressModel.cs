/*
 * Progress type for export runs, declaring no fields or logic.
 */
namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Models
{
	public class AppTranslationExportOrchestrationProgressModel
	{
		public AppTranslationExportOrchestrationProgressModel()
		{
		}
	}
}
