/*
 * Carries the content of a run's results: an optional top food category and the list of foods,
 * each as a results food model.
 */
using ZettaVision.CloudCore.Domain.Requests;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunResultsCreateRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        public BasicFoodProgramRunFoodCategoryEnum? TopCategory { get; set; }

        public IEnumerable<BasicFoodProgramRunResultsFoodModel> Foods { get; set; }
    }
}
