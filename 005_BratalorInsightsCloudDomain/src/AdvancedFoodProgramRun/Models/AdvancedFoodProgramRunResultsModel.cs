/*
 * Groups a run's results into two sequences, one of diet results and one of food results.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunResultsModel
    {
        public IEnumerable<AdvancedFoodProgramRunResultsDietModel> Diets { get; set; }

        public IEnumerable<AdvancedFoodProgramRunResultsFoodModel> Foods { get; set; }
    }
}
