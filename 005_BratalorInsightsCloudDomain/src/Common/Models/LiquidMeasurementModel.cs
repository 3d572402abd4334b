/*
 * Liquid amount as a double paired with its unit enum value. Both are marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class LiquidMeasurementModel
    {
        [Required]
        public double Amount { get; set; }

        [Required]
        public LiquidMeasurementUnitEnum Unit { get; set; }
    }
}
