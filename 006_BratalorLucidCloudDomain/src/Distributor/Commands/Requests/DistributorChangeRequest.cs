/*
 * Replaces the name, abbreviation, archived flag and description section option ids. Published is
 * left alone, and setting Archived true is refused while the distributor is published.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorChangeRequest : IDistributorRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string Abbreviation { get; set; }

        [Required]
        public bool Archived { get; set; }

        public IEnumerable<string> DescriptionSectionOptionIds { get; set; }
    }
}
