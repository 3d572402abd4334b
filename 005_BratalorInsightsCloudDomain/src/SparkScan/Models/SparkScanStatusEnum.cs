/*
 * Implicit values 0, 1 and 2 follow declaration order, so reordering changes each member's
 * integer.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Models
{
    public enum SparkScanStatusEnum
    {
        Voice,
        Click,
        Completed
    }
}
