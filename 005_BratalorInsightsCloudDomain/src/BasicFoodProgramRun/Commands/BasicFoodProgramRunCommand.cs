/*
 * Wraps a basic food program run request together with the run's identifier and an optional user
 * id, and hands all three to the shared aggregate command base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands
{
    public class BasicFoodProgramRunCommand<T>
        : AggregateCommand<BasicFoodProgramRunIdentifier, T>
        where T : IBasicFoodProgramRunRequest
    {
        public BasicFoodProgramRunCommand(BasicFoodProgramRunIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}
