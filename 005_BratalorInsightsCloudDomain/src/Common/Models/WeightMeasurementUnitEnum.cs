/*
 * Units for weights; Pound is the sole member and thus the default value.
 */
namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public enum WeightMeasurementUnitEnum
    {
        Pound
    }
}
