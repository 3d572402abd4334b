/*
 * Stored input of an import run: the distributor id and the uploaded file's id, both required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models
{
    public class DistributorProductImportOrchestrationInputModel
    {
        [Required]
        public  string  DistributorId { get; set; }
        
        [Required]
        public  string  FileId { get; set; }
    }
}
