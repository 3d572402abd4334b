/*
 * Describes a license add-on by id, with a professional flag and optional sequences of program ids
 * and feature ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * LicenseAddon (name: LicenseAddon; is aggregate: False) */
    public partial class AccountLicenseAddonModel
    {
        [Required]
        public string Id { get; set; }
    
        /// <summary>
        /// Required on a bool always passes because a non-nullable value is never null, and an
        /// omitted value reads as false.
        /// </summary>
        [Required]
        public bool IsProfessional { get; set; }
    
        public IEnumerable<string> ProgramIds { get; set; }
    
        public IEnumerable<string> FeatureIds { get; set; }
    }
}
