/*
 * One food line of a report, built by the query handler from a results food, the virtual item's
 * name and every category whose food id list contains it.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunReportFoodModel
    {
        // The virtual item Id.
        [Required]
        public string Id { get; set; }

        [Required]
        public double Score { get; set; }

        // The virtual item name.
        [Required]
        public string Name { get; set; }

        [Required]
        public BasicFoodProgramRunScoreGroupEnum ScoreGroup { get; set; }

        /// <summary>
        /// The handler sets this to the first entry of Categories, following the order of the
        /// results' category list.
        /// </summary>
        [Required]
        public BasicFoodProgramRunFoodCategoryEnum Category { get; set; }

        [Required]
        public IEnumerable<BasicFoodProgramRunFoodCategoryEnum> Categories { get; set; }
    }
}
