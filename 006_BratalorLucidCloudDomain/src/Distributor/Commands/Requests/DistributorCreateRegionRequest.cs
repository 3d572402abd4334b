/*
 * Input for a new region; the aggregate assigns its id. A true IsDefault makes the new region the
 * distributor's default.
 */
using System.ComponentModel.DataAnnotations;
 

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorCreateRegionRequest : IDistributorRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public bool IsDefault { get; set; }
    }
}
