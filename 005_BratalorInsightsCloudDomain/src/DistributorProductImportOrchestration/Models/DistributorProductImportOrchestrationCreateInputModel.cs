/*
 * Inputs for starting an import run: the distributor id and the uploaded file stream, both marked
 * required for validation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models
{
    public class DistributorProductImportOrchestrationCreateInputModel
    {
        [Required]
        public  string  DistributorId { get; set; }
        
        [Required]
        public  FileStreamModel  File { get; set; }
    }
}
