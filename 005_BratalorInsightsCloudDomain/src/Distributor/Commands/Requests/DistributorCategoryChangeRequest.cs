using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// Change request for a distributor category.
    /// </summary>
    public class DistributorCategoryChangeRequest : IDistributorRequest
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

        /// <summary>
        /// Archived status
        /// </summary>
        [Required]
        public bool Archived { get; set; }
    }
}
