/*
 * Pairs a distributor id with an id. Both are marked required for data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class DistributorProductReferenceModel
    {
        [Required]
        public string DistributorId { get; set; }

        [Required]
        public string Id { get; set; }
    }
}
