/*
 * Query naming, by Id, the export orchestration whose stored file a caller wants, with the Id
 * tagged by the orchestrations Identifier attribute.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Queries;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Queries
{
	public class AppTranslationExportOrchestrationGetFileQuery
	{
		[Identifier("AppTranslationExportOrchestrations")]
		public string Id { get; set; }
	}
}
