using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands
{
    /// <summary>
    /// Insights account import orchestration command
    /// </summary>
    public class InsightsAccountImportOrchestrationCommand<T> : AggregateCommand<InsightsAccountImportOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        /// <inheritdoc />
        public InsightsAccountImportOrchestrationCommand(
            InsightsAccountImportOrchestrationIdentifier identifier, 
            T request
        ) : base(identifier, request)
        {
        }
    }
}
