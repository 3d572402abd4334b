/*
 * Id and score pair for one service in a run's results.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunResultsServiceModel
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public double Score { get; set; }
    }
}
