using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for a <see cref="Distributor"/>.
    /// </summary>
    public class DistributorChangeRequest : IDistributorRequest
    {
        /// <summary>
        /// Name is mandatory on every change, so a client must resend the current name even when
        /// only the archived flag changes.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Abbreviation is optional; a change without it may clear an existing value.
        /// </summary>
        public string Abbreviation { get; set; }
        
        /// <summary>
        /// Archived status
        /// </summary>
        [Required]
        public bool Archived { get; set; }
    }
}
