/*
 * License states an account can hold: active, past due, inactive.
 */
namespace Bratalor.Lucid.Cloud.Domain.Account.Models
{
    public enum AccountLicenseStatusEnum
    {
        Active,
        PastDue,
        Inactive
    }
}
