/*
 * Pairs a distributor product id with an overall score and its emotional, functional and energetic
 * components.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunResultsProductWithScoreModel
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
