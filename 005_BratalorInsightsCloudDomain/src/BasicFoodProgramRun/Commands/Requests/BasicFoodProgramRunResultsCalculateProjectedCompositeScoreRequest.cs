/*
 * Carries a shopping list of strings for calculating a projected composite score on a run's
 * results.
 */
using ZettaVision.CloudCore.Domain.Requests;
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunResultsCalculateProjectedCompositeScoreRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        public IEnumerable<string> ShoppingList { get; set; }
    }
}
