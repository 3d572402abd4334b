/*
 * Holds an orchestration's input as a first and a last MonthModel, both marked Required by data
 * annotations.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models
{
    public class MonthMetricOrchestrationInputModel
    {
        [Required]
        public MonthModel FirstMonth { get; set; }

        [Required]
        public MonthModel LastMonth { get; set; }
    }
}
