/*
 * Describes one food in a report: its id, score, score group and name, plus the category it was
 * first found under and every category of the selected diet that lists it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunReportFoodModel
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public double Score { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public AdvancedFoodProgramRunScoreGroupEnum ScoreGroup { get; set; }
        [Required]
        public AdvancedFoodProgramRunFoodCategoryEnum Category { get; set; }
        [Required]
        public IEnumerable<AdvancedFoodProgramRunFoodCategoryEnum> Categories { get; set; }
    }
}
