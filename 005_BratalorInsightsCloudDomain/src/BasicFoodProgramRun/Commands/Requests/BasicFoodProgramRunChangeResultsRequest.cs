/*
 * Carries a complete basic food results model to set on a run.
 */
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunChangeResultsRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        public BasicFoodProgramRunResultsModel Results { get; set; }
    }
}
