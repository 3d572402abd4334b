using Bratalor.Insights.Cloud.Domain.Common.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Create request for a <see cref="DistributorCategory"/>.
    /// </summary>
    public class DistributorCreateCategoryRequest : IDistributorRequest
    {
        /// <summary>
        /// Name of the distributor category.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// The client restriction values.
        /// </summary>
        public ClientRestrictionsModel ClientRestrictions { get; set; }
    }
}
