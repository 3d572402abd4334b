using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands.Requests
{
    /// <summary>
    /// One step of the import: the stored file of the distributor to read products from.
    /// </summary>
    public class DistributorProductImportOrchestrationProcessImportRequest : IDistributorProductImportOrchestrationRequest
    {
        [Required]
        public DistributorProductImportOrchestrationInputModel Input { get; set; }
    }
}
