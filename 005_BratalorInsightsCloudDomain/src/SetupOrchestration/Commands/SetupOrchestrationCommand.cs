/*
 * Generic command that pairs a SetupOrchestrationIdentifier with a request of any
 * IAggregateRequest type and the acting user's id; the constructor only forwards all three to
 * AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Commands
{
    public class SetupOrchestrationCommand<T>: AggregateCommand<SetupOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        #region Public Constructors

        public SetupOrchestrationCommand(SetupOrchestrationIdentifier identifier, T request, string createdByUserId) : base(identifier, request, createdByUserId)
        {
        }
        #endregion
    }
}
