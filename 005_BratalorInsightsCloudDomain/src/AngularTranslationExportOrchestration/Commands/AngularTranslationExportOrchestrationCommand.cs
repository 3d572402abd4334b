/*
 * Command wrapper that pairs an export orchestration identifier with a request limited to
 * IAggregateRequest, passing both unchanged to the AggregateCommand base constructor.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands
{
    public class AngularTranslationExportOrchestrationCommand<T> : AggregateCommand<AngularTranslationExportOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public AngularTranslationExportOrchestrationCommand(AngularTranslationExportOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
