/*
 * Binds an export-orchestration identifier to a request payload limited to IAggregateRequest,
 * passing both unchanged to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Commands
{
	public class AppTranslationExportOrchestrationCommand<T> : AggregateCommand<AppTranslationExportOrchestrationIdentifier, T> where T : IAggregateRequest
    {
		public AppTranslationExportOrchestrationCommand(AppTranslationExportOrchestrationIdentifier identifier, T request) : base(identifier, request)
		{
		}
	}
}
