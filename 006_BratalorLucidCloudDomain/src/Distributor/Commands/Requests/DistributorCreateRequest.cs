/*
 * Input for a new distributor. Name and Abbreviation must pass the required-string check, and a
 * null or empty option id list is stored as null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
 

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorCreateRequest : IDistributorRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string Abbreviation { get; set; }

        public IEnumerable<string> DescriptionSectionOptionIds { get; set; }   
    }
}
