/*
 * Preference input for a scan, in which only DistributorId is required. ScanCreateRequest carries
 * it, the handler passes it to the scan result, and ScanPreferencesValueObject validates it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanPreferencesModel
{
    [Required]
    public string DistributorId { get; set; }

    public string DistributorRegionId { get; set; }

    public IEnumerable<string> DistributorCategoryIds { get; set; }

    public IEnumerable<string> AccountProductGroupIds { get; set; }

    public IEnumerable<string> AccountServiceGroupIds { get; set; }
}
