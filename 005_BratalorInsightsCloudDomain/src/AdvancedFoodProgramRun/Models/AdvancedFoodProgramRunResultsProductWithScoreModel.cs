/*
 * Holds one distributor product's result, made up of an overall score plus separate emotional,
 * functional and energetic double values.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunResultsProductWithScoreModel
    {
        [Required]
        public string DistributorProductId { get; set; }

        [Required]
        public double Score { get; set; }

        [Required]
        public double Emotional { get; set; }

        [Required]
        public double Functional { get; set; }

        [Required]
        public double Energetic { get; set; }
    }
}
