/*
 * Converts a ProductLicenseResponse into a ProLicenseModel in one object initializer. Each
 * timestamp is taken through UtcDateTime, so values arrive as UTC DateTime. AggregateInfo and
 * Claim are always created. Expiration, DeviceInfo and Product are null exactly when their source
 * section is null, which keeps "no data" apart from empty data.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ProLicense.Models;
using Bratalor.Pro.WebClient.Domain.ProductLicense.Models;

namespace Bratalor.Central.Cloud.Domain.ProLicense;
public static class ProLicenseMapper
{
    /// <summary>
    /// The response itself is dereferenced without a check, so a null argument throws
    /// NullReferenceException.
    /// </summary>
    public static ProLicenseModel Map(ProductLicenseResponse proLicenseResponse) => new()
    {
        ClinicId = proLicenseResponse.ClinicId,
        Id = proLicenseResponse.Id,
        AggregateInfo = new()
        {
            LastModifiedByUserId = proLicenseResponse.EntityActivity?.LastModifiedBy,
            LastModifiedDate = proLicenseResponse.EntityActivity?.LastModifiedDate?.UtcDateTime ?? DateTime.MinValue,
            CreatedByUserId = proLicenseResponse.EntityActivity?.CreatedBy,
            CreatedDate = proLicenseResponse.EntityActivity?.CreatedDate?.UtcDateTime ?? DateTime.MinValue
        },
        Expiration = proLicenseResponse.ExpirationDateInfo == null ? null : new()
        {
            Date = proLicenseResponse.ExpirationDateInfo?.ExpirationDate?.UtcDateTime ?? DateTime.MinValue,
            KillDate = proLicenseResponse.ExpirationDateInfo?.KillDate?.UtcDateTime ?? DateTime.MinValue,
            IsActive = proLicenseResponse.ExpirationDateInfo?.IsActive
        },
        DeviceInfo = proLicenseResponse.DeviceInfo == null ? null : new()
        {
            Name = proLicenseResponse.DeviceInfo.Name,
            Properties = proLicenseResponse.DeviceInfo.Properties
        },
        Product = proLicenseResponse.Product == null ? null : new()
        {
            Id = proLicenseResponse.Product.Id,
            Name = proLicenseResponse.Product.Name
        },
        Claim = new()
        {
            ClaimedDate = proLicenseResponse.ClaimedDate?.UtcDateTime,
            LastValidated = proLicenseResponse.ClaimLastValidated?.UtcDateTime,
            IsClaimed = proLicenseResponse.IsClaimed
        }
    };
}
