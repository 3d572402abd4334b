/*
 * Holds one flag telling whether the account's license is professional.
 */
namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunReportAccountLicenseModel
    {
        public bool IsProfessional { get; set; }
    }
}
