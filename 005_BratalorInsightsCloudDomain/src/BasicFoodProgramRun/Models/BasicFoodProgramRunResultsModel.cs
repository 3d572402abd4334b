/*
 * Computed results of a run: the top category, each food's score and the category membership lists
 * used to label foods in the report.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunResultsModel
    {
        public BasicFoodProgramRunFoodCategoryEnum? TopCategory { get; set; }

        public IEnumerable<BasicFoodProgramRunResultsFoodModel> Foods { get; set; }

        public IEnumerable<BasicFoodProgramRunResultsCategoryModel> Categories { get; set; }
    }
}
