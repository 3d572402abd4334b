using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Import request for a <see cref="DistributorRegion"/>.
    /// </summary>
    public class DistributorImportRegionRequest : IDistributorRequest
    {
        /// <summary>
        /// Name of the distributor region.
        /// </summary>
        [Required]
        public string Name { get; set; }
        
        /// <summary>
        /// List of locations.
        /// </summary>
        [Required]
        public IEnumerable<DistributorRegionLocationModel> Locations { get; set; }
        
        /// <summary>
        /// Default region for ordering.
        /// </summary>
        [Required]
        public bool IsDefault { get; set; }
        
        /// <summary>
        /// Legacy id.
        /// </summary>
        [Required]
        public string LegacyId { get; set; }

    }
}
