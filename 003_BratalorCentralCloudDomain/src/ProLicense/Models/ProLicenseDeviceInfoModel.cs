/*
 * Names a device and holds its free-form string key-value properties.
 */
namespace Bratalor.Central.Cloud.Domain.ProLicense.Models;

#nullable disable
public class ProLicenseDeviceInfoModel
{
    public string Name { get; set; }
    public IDictionary<string, string> Properties { get; set; }
}
