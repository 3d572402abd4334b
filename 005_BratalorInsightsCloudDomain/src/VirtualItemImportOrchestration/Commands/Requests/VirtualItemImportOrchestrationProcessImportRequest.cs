using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands.Requests
{
    /// <summary>
    /// One step of the import: the stored file to read virtual items from.
    /// </summary>
    public class VirtualItemImportOrchestrationProcessImportRequest : IVirtualItemImportOrchestrationRequest
    {
        [Required]
        public VirtualItemImportOrchestrationInputModel Input { get; set; }
    }
}
