/*
 * Whether an account's license is a business or personal one.
 */
namespace Bratalor.Lucid.Cloud.Domain.Account.Models
{
    public enum AccountLicenseTypeEnum
    {
        Business,
        Personal
    }
}
