/*
 * A run's stored state: the required Input names its file, and Progress has the shape a process
 * step returns.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models
{
    public class VirtualItemImportOrchestrationModel : OrchestrationModel
    {
        [Required]
        public VirtualItemImportOrchestrationInputModel Input { get; set; }

        public VirtualItemImportOrchestrationProgressModel Progress { get; set; }
    }
}
