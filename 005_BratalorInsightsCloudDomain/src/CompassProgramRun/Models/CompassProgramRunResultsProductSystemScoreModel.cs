/*
 * One id and score pair inside a product's SystemScores list.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunResultsProductSystemScoreModel
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public double Score { get; set; }
    }
}
