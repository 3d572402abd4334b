/*
 * Fills derived license fields on an account model: a kill date one day after expiration, then a
 * status measured against utcNow or, when that is omitted, DateTime.UtcNow. The kill date is set
 * first because the status reads it.
 */
using System;
using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.CalculatedProperties
{
    public static class AccountPropertyCalculator
    {
        public static void AddProperties(AccountModel model, DateTime? utcNow = null)
        {
            if (!utcNow.HasValue)
            {
                utcNow = DateTime.UtcNow;
            }
            
            AddKillDate(model.License);
            AddStatus(model.License, utcNow.Value);
        }

        private static void AddKillDate(AccountLicenseModel model)
        {
            if (model == null)
            {
                return;
            }

            model.KillDate = model.ExpirationDate.AddDays(1.0);
        }

        /// <summary>
        /// Example: expiration at midnight on day D gives a kill date of midnight on D+1. At noon
        /// on D the status is PastDue; at midnight on D+1 or later it is Inactive, because both
        /// comparisons are strict.
        /// </summary>
        private static void AddStatus(AccountLicenseModel model, DateTime utcNow)
        {
            if (model.ExpirationDate > utcNow)
            {
                model.Status = AccountLicenseStatusEnum.Active;
                
                return;
            }
            
            if (model.KillDate > utcNow)
            {
                model.Status = AccountLicenseStatusEnum.PastDue;

                return;
            }
            
            model.Status = AccountLicenseStatusEnum.Inactive;
        }
    }
}
