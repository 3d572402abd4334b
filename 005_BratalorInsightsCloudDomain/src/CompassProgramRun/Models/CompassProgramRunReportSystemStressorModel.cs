/*
 * A stressor as shown in the report, carrying a Name where the results form carries a Score.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunReportSystemStressorModel 
    {
        [Required]
        public string Id { get; set; }
        [Required]
        public string Name { get; set; }         
    }
}
