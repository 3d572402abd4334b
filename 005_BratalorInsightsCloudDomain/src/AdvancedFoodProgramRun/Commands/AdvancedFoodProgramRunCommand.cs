/*
 * Wraps a request of type T with its run identifier and optional user id, and hands all three
 * unchanged to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands
{
    public class AdvancedFoodProgramRunCommand<T> : AggregateCommand<AdvancedFoodProgramRunIdentifier, T> where T : IAdvancedFoodProgramRunRequest
    {
        public AdvancedFoodProgramRunCommand(AdvancedFoodProgramRunIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}
