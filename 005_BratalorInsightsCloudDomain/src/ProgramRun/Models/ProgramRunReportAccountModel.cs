/*
 * Account details gathered for a program run report. Id, name, master client info, settings and
 * license are required for validation, while the business profile may be absent.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunReportAccountModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public AccountMasterClientInfoModel MasterClientInfo { get; set; }

        [Required]
        public AccountSettingsModel Settings { get; set; }

        public AccountBusinessProfileModel BusinessProfile { get; set; }

        [Required]
        public ProgramRunReportAccountLicenseModel License { get; set; }
    }
}
