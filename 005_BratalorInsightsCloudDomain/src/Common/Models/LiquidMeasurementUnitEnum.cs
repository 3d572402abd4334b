/*
 * Units for liquid amounts; Cup is the only member and therefore also the default value.
 */
namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public enum LiquidMeasurementUnitEnum
    {
        Cup
    }
}
