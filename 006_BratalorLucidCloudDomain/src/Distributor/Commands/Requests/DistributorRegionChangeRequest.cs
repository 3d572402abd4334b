/*
 * New values for one region. The entity takes Name and Archived, and the aggregate uses IsDefault
 * to move or clear DefaultRegionId.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorRegionChangeRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public bool Archived { get; set; }

        [Required]
        public bool IsDefault { get; set; }
    }
}
