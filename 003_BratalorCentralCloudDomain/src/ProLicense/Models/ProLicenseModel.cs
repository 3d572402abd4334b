/*
 * Central shape of one license, built by ProLicenseMapper from a ProductLicenseResponse.
 * Expiration, DeviceInfo and Product may be null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.ProLicense.Models;

#nullable disable
public class ProLicenseModel
{
    [Required] public string ClinicId { get; set; }
    [Required] public string Id { get; set; }
    /// <summary>
    /// The mapper always builds this, falling back to null user ids and DateTime.MinValue dates
    /// when the response has no activity data.
    /// </summary>
    [Required] public AggregateInfoModel AggregateInfo { get; set; }
    public ProLicenseExpirationModel Expiration { get; set; }
    public ProLicenseDeviceInfoModel DeviceInfo { get; set; }
    public NameIdModel Product { get; set; }
    /// <summary>
    /// Always built by the mapper, even when all three claim fields are null.
    /// </summary>
    [Required] public ProLicenseClaimModel Claim { get; set; }
}
