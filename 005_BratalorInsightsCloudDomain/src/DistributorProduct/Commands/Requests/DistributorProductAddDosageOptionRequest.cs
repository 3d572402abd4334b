using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests
{
    /// <summary>
    /// One dosage option of a product: an amount of a dosage type per dosage interval.
    /// </summary>
    public class DistributorProductAddDosageOptionRequest
    {
        [Required]
        public string Amount { get; set; }

        [Required]
        public string TypeId { get; set; }

        [Required]
        public string IntervalId { get; set; }

        public bool Default { get; set; }
    }
}
