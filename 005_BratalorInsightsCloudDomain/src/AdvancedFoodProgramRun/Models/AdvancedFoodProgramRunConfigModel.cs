/*
 * Root of the food program configuration, holding an optional list of configured diets.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunConfigModel
    {
        public IEnumerable<AdvancedFoodProgramRunConfigDietModel>? Diets { get; set; }
    }
}
