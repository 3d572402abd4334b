/*
 * Device details of a license: a name and a map of string properties keyed by string.
 */
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.CompassLicense.Models
{
    public class CompassLicenseDeviceInfoModel
    {
        public string Name { get; set; }

        public IDictionary<string, string> Properties { get; set; }
    }
}
