/*
 * Claim state of a license; the mapper leaves ClaimedDate and LastValidated null when the response
 * omits them.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Models
{
    public class CompassLicenseClaimModel
    {
        public DateTime? ClaimedDate { get; set; }

        public DateTime? LastValidated { get; set; }

        public bool? IsClaimed { get; set; }
    }
}
