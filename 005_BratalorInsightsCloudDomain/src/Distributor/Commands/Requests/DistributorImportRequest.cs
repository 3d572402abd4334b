/*
 * Carries the name, an optional abbreviation and a legacy identifier for importing a distributor.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Import request for a <see cref="Distributor"/>.
    /// </summary>
    public class DistributorImportRequest : IDistributorRequest
    {
        [Required]
        public string Name { get; set; }

        public string Abbreviation { get; set; }
        
        /// <summary>
        /// Unlike the create request, this request requires a legacy identifier.
        /// </summary>
        [Required]
        public string LegacyId { get; set; }
    }
}
