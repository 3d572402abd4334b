using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Create request for a <see cref="Distributor"/>.
    /// </summary>
    public class DistributorCreateRequest : IDistributorRequest
    {
        /// <summary>
        /// The only field the attribute requires when creating a distributor.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Optional short form of the name.
        /// </summary>
        public string Abbreviation { get; set; }
    }
}
