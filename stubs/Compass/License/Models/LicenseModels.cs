// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): a licence of an account.
using Bratalor.Compass.WebClient.Domain.Common;

namespace Bratalor.Compass.WebClient.Domain.License.Models;

public class LicenseResponse
{
    public string AccountId { get; set; }
    public string Id { get; set; }
    public EntityActivityDto EntityActivity { get; set; }
    public LicenseExpirationDateInfoDto ExpirationDateInfo { get; set; }
    public LicenseDeviceInfoDto DeviceInfo { get; set; }
    public LicenseProductDto Product { get; set; }
    public DateTimeOffset? ClaimedDate { get; set; }
    public DateTimeOffset? ClaimLastValidated { get; set; }
    public bool? IsClaimed { get; set; }
}

public class LicenseExpirationDateInfoDto
{
    public DateTimeOffset? ExpirationDate { get; set; }
    public DateTimeOffset? KillDate { get; set; }
    public bool? IsActive { get; set; }
}

public class LicenseDeviceInfoDto
{
    public string Name { get; set; }
    public IDictionary<string, string> Properties { get; set; }
}

public class LicenseProductDto
{
    public string Id { get; set; }
    public string Name { get; set; }
}
