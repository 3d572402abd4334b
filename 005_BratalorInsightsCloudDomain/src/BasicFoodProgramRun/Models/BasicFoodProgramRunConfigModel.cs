/*
 * Configuration that holds one virtual item id for all foods plus a list of per-category virtual
 * item ids.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunConfigModel
    {
        public string AllFoodsVirtualItemId { get; set; }

        public IEnumerable<BasicFoodProgramRunConfigCategoryModel> Categories { get; set; }
    }
}
