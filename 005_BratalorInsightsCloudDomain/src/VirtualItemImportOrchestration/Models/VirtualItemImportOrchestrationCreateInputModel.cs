/*
 * The upload a create request carries; the handler checks its file name and stores its stream.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models
{
    public class VirtualItemImportOrchestrationCreateInputModel
    {
        [Required]
        public FileStreamModel File { get; set; }
    }
}
