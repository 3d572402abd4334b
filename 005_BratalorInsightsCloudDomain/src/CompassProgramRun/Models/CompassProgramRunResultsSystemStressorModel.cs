/*
 * Id and score pair for one stressor within a system's results.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunResultsSystemStressorModel
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public double Score { get; set; }
    }
}
