/*
 * Holds a license expiration date and derives a kill date two days after it, keeping the time of
 * day.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountLicenseExpirationValueObject
    {
        public AccountLicenseExpirationValueObject(DateTime date)
        {
            this.Date = date;
        }

        private AccountLicenseExpirationValueObject()
        {
            
        }

        public DateTime Date { get; private set; }

        public DateTime GetKillDate()
        {
            return this.Date.AddDays(2);
        }
    }
}
