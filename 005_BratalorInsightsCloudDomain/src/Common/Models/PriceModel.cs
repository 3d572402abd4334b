/*
 * Amount stored as a double with a currency string. Both are required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class PriceModel
    {
        [Required]
        public double Amount { get; set; }

        [Required]
        public string Currency { get; set; }
    }
}
