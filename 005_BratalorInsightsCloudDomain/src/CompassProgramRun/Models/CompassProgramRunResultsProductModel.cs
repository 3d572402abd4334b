/*
 * One product's result: its distributor product id, four doubles for overall, emotional,
 * functional and energetic scores, a Main flag and optional per-system scores.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunResultsProductModel
    {
        public CompassProgramRunResultsProductModel()
        {
            // A product built without setting Main therefore counts as main.
            Main = true;
        }
        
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
        
        [Required]
        public bool Main { get; set; }
        
        public IEnumerable<CompassProgramRunResultsProductSystemScoreModel> SystemScores { get; set; }
    }
}
