/*
 * Describes a distributor region by a required name, an archive flag the constructor sets to
 * false, a required list of locations and an optional legacy Id. For non-English requests, the
 * query handler replaces Name in place with a stored translation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class DistributorRegionModel
    {
        public DistributorRegionModel()
        {
            this.Archived = false;
        }

        /// <summary>
        ///     This is the only optional property when creating a new distributor
        /// </summary>
        [Identifier("Regions")]
        [Required]
        public string? Id { get; set; }

        [Required] public string Name { get; set; } = default!;

        public bool Archived { get; set; }

        [Required] public IEnumerable<DistributorRegionLocationModel> Locations { get; set; } = default!;

        public string? LegacyId { get; set; }
    }
}
