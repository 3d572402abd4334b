/*
 * Returns an account's contact email: the business profile email when non-null, otherwise the
 * master client contact email.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account
{
    public static class AccountPrimaryContactEmailGetter
    {
        public static string GetEmail(AccountModel account)
        {
            return account.BusinessProfile?.Email ?? account.MasterClientInfo.ContactInfo.Email;
        }
    }
}
