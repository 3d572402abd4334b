/*
 * Account data bundled into a scan's details: the id and customer are required, while report
 * settings and business profile are optional.
 */
using System.ComponentModel.DataAnnotations;

using Bratalor.Lucid.Cloud.Domain.Account.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanAccountSummaryModel
{
    [Required]
    public string Id { get; set; }

    [Required]
    public AccountCustomerModel Customer { get; set; }

    public AccountSettingsReportModel ReportSettings { get; set; }

    public AccountBusinessProfileModel BusinessProfile { get; set; }
}
