/*
 * Weight amount with its unit enum. Only Amount carries the Required annotation.
 */
using System.ComponentModel.DataAnnotations;


namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class WeightMeasurementModel
    {
        [Required]
        public double Amount { get; set; }

        public WeightMeasurementUnitEnum Unit { get; set; }
    }
}
