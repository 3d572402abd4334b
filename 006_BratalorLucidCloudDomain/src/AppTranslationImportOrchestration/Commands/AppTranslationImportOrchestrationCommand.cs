/*
 * Binds an import-orchestration identifier to a request payload limited to IAggregateRequest,
 * passing both unchanged to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands
{
	public class AppTranslationImportOrchestrationCommand<T> : AggregateCommand<AppTranslationImportOrchestrationIdentifier, T> where T : IAggregateRequest
    {
		public AppTranslationImportOrchestrationCommand(AppTranslationImportOrchestrationIdentifier identifier, T request) : base(identifier, request)
		{
		}
	}
}
