/*
 * Kept with the run; FileId is the new id under which the upload was stored.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models
{
    public class VirtualItemImportOrchestrationInputModel
    {
        [Required]
        public string FileId { get; set; }
    }
}
