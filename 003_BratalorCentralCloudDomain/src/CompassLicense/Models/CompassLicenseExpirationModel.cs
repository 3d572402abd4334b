/*
 * Expiration details of a license; when filled by the mapper, a missing date holds
 * DateTime.MinValue rather than null.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Models
{
    public class CompassLicenseExpirationModel
    {
        public DateTime? Date { get; set; }

        public DateTime? KillDate { get; set; }

        public bool? IsActive { get; set; }
    }
}
