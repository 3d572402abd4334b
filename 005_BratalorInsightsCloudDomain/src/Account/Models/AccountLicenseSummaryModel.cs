/*
 * Carries only a license's status, professional flag, and program and feature ids. It is a subset
 * of AccountLicenseModel without price, expiration or external ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * LicenseSummary (name: LicenseSummary; is aggregate: False) */
    public partial class AccountLicenseSummaryModel
    {
        [Required]
        public AccountLicenseStatusEnum Status { get; set; }
    
        [Required]
        public bool IsProfessional { get; set; }
    
        public IEnumerable<string> ProgramIds { get; set; }
    
        public IEnumerable<string> FeatureIds { get; set; }
    }
}
