// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a product licence of a clinic.
using Bratalor.Pro.WebClient.Domain.Common;

namespace Bratalor.Pro.WebClient.Domain.ProductLicense.Models;

/// <summary>
/// Plain records; the in-memory licence client overwrites IsActive on every read from the
/// expiration date.
/// </summary>
public class ProductLicenseResponse
{
    public string ClinicId { get; set; }
    public string Id { get; set; }
    public EntityActivityDto EntityActivity { get; set; }
    public ProductLicenseExpirationDateInfoDto ExpirationDateInfo { get; set; }
    public ProductLicenseDeviceInfoDto DeviceInfo { get; set; }
    public ProductLicenseProductDto Product { get; set; }
    public DateTimeOffset? ClaimedDate { get; set; }
    public DateTimeOffset? ClaimLastValidated { get; set; }
    public bool? IsClaimed { get; set; }
}

public class ProductLicenseExpirationDateInfoDto
{
    public DateTimeOffset? ExpirationDate { get; set; }
    public DateTimeOffset? KillDate { get; set; }
    public bool? IsActive { get; set; }
}

public class ProductLicenseDeviceInfoDto
{
    public string Name { get; set; }
    public IDictionary<string, string> Properties { get; set; }
}

public class ProductLicenseProductDto
{
    public string Id { get; set; }
    public string Name { get; set; }
}
