/*
 * Sort keys for metric lists: created or last modified date.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Models
{
    public enum AccountMetricOrderByEnum
    {
        CreatedDate,
        LastModifiedDate
    }
}
