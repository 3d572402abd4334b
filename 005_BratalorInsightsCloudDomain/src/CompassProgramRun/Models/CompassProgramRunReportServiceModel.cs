/*
 * Report entry for one service: its display summary with a score, where the results form holds
 * only an id.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunReportServiceModel 
    {
        [Required]
        public VirtualItemDisplaySummaryModel VirtualItem { get; set; }
        [Required]
        public double Score { get; set; }                
    }
}
