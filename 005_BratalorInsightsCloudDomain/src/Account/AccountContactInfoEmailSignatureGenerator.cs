/*
 * Builds an HTML contact signature for an account, joining trade name, email, phone and website
 * with <br /> tags in that fixed order. Each value comes from the business profile when it is
 * non-null. Email and phone fall back to the master client contact info. The second overload also
 * lets an associate's phone and email replace the account's.
 */
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Associate.Models;

namespace Bratalor.Insights.Cloud.Domain.Account
{
    public static class AccountContactInfoEmailSignatureGenerator
    {
        public static string Generate(AccountModel account)
        {
            var email = account.BusinessProfile?.Email ?? account.MasterClientInfo.ContactInfo.Email;
            var phone = account.BusinessProfile?.Phone ?? account.MasterClientInfo.ContactInfo.Phone;
            var tradeName = account.BusinessProfile?.Name;
            var website = account.BusinessProfile?.Website;

            var data = new System.Collections.Generic.List<string>
            {
                tradeName,
                email,
                phone,
                website
            };
            data = data.Where(c => !string.IsNullOrEmpty(c)).ToList();

            return data.Any() ? string.Join("<br />", data) : null;
        }

        public static string Generate(AccountSummaryModel account, AssociateModel associate = null)
        {
            var email = account.BusinessProfile?.Email ?? account.MasterClientInfo.ContactInfo.Email;
            var phone = account.BusinessProfile?.Phone ?? account.MasterClientInfo.ContactInfo.Phone;
            var tradeName = account.BusinessProfile?.Name;
            var website = account.BusinessProfile?.Website;

            if (associate != null)
            {
                var associatePhone = !string.IsNullOrEmpty(associate.Phone) ? associate.Phone : null;
                if (associatePhone != null && !string.IsNullOrEmpty(associate.PhoneExtension))
                {
                    // A phone "555-0100" with extension "12" becomes "555-0100 Ext. 12". An
                    // extension without a phone is ignored, because associatePhone is still null.
                    associatePhone = associatePhone + " Ext. " + associate.PhoneExtension;
                }

                phone = associatePhone ?? phone;
                email = associate.Email ?? email;
            }

            var data = new System.Collections.Generic.List<string>
            {
                tradeName,
                email,
                phone,
                website
            };
            data = data.Where(c => !string.IsNullOrEmpty(c)).ToList();

            return data.Any() ? string.Join("<br />", data) : null;
        }
    }
}
