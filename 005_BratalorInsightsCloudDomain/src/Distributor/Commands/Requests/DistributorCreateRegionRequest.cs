using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Create request for a <see cref="DistributorRegion"/>.
    /// </summary>
    public class DistributorCreateRegionRequest : IDistributorRequest
    {
        /// <summary>
        /// Name of the distributor region.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// The location list is required, but an empty list still passes the attribute.
        /// </summary>
        [Required]
        public IEnumerable<DistributorRegionLocationModel> Locations { get; set; }

        /// <summary>
        /// As a non-nullable bool, a missing value binds to false, so a create without it makes a
        /// non-default region.
        /// </summary>
        [Required]
        public bool IsDefault { get; set; }
    }
}
