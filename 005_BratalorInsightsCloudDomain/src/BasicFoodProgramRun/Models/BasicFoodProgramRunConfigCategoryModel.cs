/*
 * Pairs one food category value with a virtual item id, forming one entry of the config model's
 * category list.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunConfigCategoryModel
    {
        public BasicFoodProgramRunFoodCategoryEnum Id { get; set; }

        public string VirtualItemId { get; set; }
    }
}
