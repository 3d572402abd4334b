/*
 * Builds a lower-case referral bonus id from the customer id, the referral's registration id and
 * the bonus type, so the same three inputs always give the same id.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus
{
    public static class ReferralBonusIdCalculator
    {
        public static string CalculateId(string CustomerId, ReferralBonusReferralModel Referral, ReferralBonusTypeEnum Type)
        {
            RequiredStringValidator.Validate(CustomerId, nameof(CustomerId));
            RequiredStringValidator.Validate(Referral.RegistrationId, nameof(Referral.RegistrationId));

            var ids = new List<string>
            {
                $"cus_{CustomerId}",
                $"reg_{Referral.RegistrationId}",
                $"typ_{Type}"
            };

            // Example: customer AB, registration R1 and a type named X give cus_ab.reg_r1.typ_x.
            return string.Join(".", ids).ToLowerInvariant();
        }
    }
}
