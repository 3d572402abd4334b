/*
 * Holds an account's license: its addons, an optional expiration and subscription ids. The request
 * constructor sets the expiration, the central subscription id and the addons in that order, then
 * rejects an expiration unless paid addons exist. The Addons setter demands a non-empty list with
 * unique ids that contains "free", so every license built from a request includes the free addon.
 */
using System;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountLicenseValueObject
    {
		private IEnumerable<AccountLicenseAddonEntity> addons;

		private string subscriptionId;

		private string centralSubscriptionId;

		private string stripeCustomerId;

		private AccountLicenseValueObject() 
        {
        }

        public AccountLicenseValueObject(AccountCreateLicenseForAggregateRequest request)
        {           
            // ExpirationDate is nullable, and null means no expiration, which GetStatus treats as
            // Active.
            Expiration = request.ExpirationDate == null ? null : new AccountLicenseExpirationValueObject(request.ExpirationDate.Value);
			CentralSubscriptionId = request.CentralSubscriptionId;
			// A null Addons list in the request reaches the setter as null and throws
			// ArgumentNullException.
			Addons = request.Addons?.Select(a => new AccountLicenseAddonEntity(a)).ToList();
			if(!GetHasPaidAddons() && Expiration != null)
			{
			    throw new InvalidOperationException("Cannot use ExpirationDate without paid addons");
			}
        }

        private bool GetHasPaidAddons()
        {
            // More than one addon counts as paid, because "free" is always present: {free} gives
            // false and {free, x} gives true.
            return (this.Addons?.Count() ?? 0) > 1;
        }

        public AccountLicenseExpirationValueObject Expiration { get; private set; }

		public string CentralSubscriptionId 
		{ 
			get
			{
				return centralSubscriptionId; 
			}
			
			private set
			{
				// Only the empty string becomes null; any other value, including whitespace, is
				// kept.
				centralSubscriptionId = value == string.Empty ? null : value;
			}
		}

		public string SubscriptionId { get; private set; }

		public string StripeCustomerId { get; private set; }

		public IEnumerable<AccountLicenseAddonEntity> Addons 
		{ 
			get
			{
				return addons;
			}
            set
            {
				if(value == null)
				{
					throw new ArgumentNullException(nameof(Addons));
				}

				if(!value.Any())
				{
					throw new ArgumentException("Addons must have at least one entry.");
				}

				if(value.Count() != value.Select(a => a.Id).Distinct().Count())
				{
					throw new ArgumentException("Addon IDs must be a unique.");
				}

                if(value.SingleOrDefault(a => a.Id == "free") == null)
                {
                    throw new InvalidOperationException("Free must be one of the addons");
                }

				addons = value;
            }
		}

		private AccountLicenseStatusEnum GetStatus(DateTime utcNow)
        {
            // Example: with an expiration on day 10 and a kill date from Expiration.GetKillDate on
            // day 15, utcNow on day 9 gives Active, day 12 gives PastDue and day 16 gives
            // Inactive.
            if(Expiration == null || Expiration.Date > utcNow)
            {
                return AccountLicenseStatusEnum.Active;
            }

            if(Expiration.GetKillDate() > utcNow)
            {
                return AccountLicenseStatusEnum.PastDue;
            }

            return AccountLicenseStatusEnum.Inactive;
        }

	}
}
