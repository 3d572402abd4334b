/*
 * Domain view of a Compass license keyed by account id and license id; AggregateInfo and Claim are
 * marked Required and always set by the mapper, while Product, Expiration and DeviceInfo may be
 * null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Models
{
    public class CompassLicenseModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        public NameIdModel Product { get; set; }

        public CompassLicenseExpirationModel Expiration { get; set; }

        public CompassLicenseDeviceInfoModel DeviceInfo { get; set; }

        [Required]
        public CompassLicenseClaimModel Claim { get; set; }
    }
}
