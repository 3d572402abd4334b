/*
 * Stores three report visibility flags (show email, phone, referral link), copied from a report
 * model and fixed afterwards because the setters are private.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountSettingsReportValueObject
    {
        /// <summary>
        /// Private and empty; only this class or reflection can use it.
        /// </summary>
        private AccountSettingsReportValueObject()
        {
            
        }

        public AccountSettingsReportValueObject(AccountSettingsReportModel model)
        {
            this.ShowEmail = model.ShowEmail;
            this.ShowPhone = model.ShowPhone;
            this.ShowReferralLink = model.ShowReferralLink;
        }

        public bool ShowEmail { get; private set; }

        public bool ShowPhone { get; private set; }

        public bool ShowReferralLink { get; private set; }
    }
}
