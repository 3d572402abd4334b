using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for a distributor region.
    /// </summary>
    public class DistributorRegionChangeRequest
    {
        /// <summary>
        /// Name of the distributor region.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Required rejects only null; an empty list is accepted.
        /// </summary>
        [Required]
        public IEnumerable<DistributorRegionLocationModel> Locations { get; set; }
        
        /// <summary>
        /// Archived status
        /// </summary>
        [Required]
        public bool Archived { get; set; }
        
        /// <summary>
        /// Default region for ordering.
        /// </summary>
        [Required]
        public bool IsDefault { get; set; }
    }
}
