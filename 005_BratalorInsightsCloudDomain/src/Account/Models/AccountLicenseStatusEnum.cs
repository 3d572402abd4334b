/*
 * License states. An unset field holds 0, which reads as Active.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    public enum AccountLicenseStatusEnum
    {
        Active,
        PastDue,
        Inactive
    }
}
