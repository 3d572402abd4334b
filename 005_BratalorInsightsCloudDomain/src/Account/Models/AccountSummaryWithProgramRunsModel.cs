/*
 * Repeats the account summary members rather than inheriting them, and adds program runs that
 * carry program names plus a HasMoreProgramRuns flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * Summary.WithProgramRuns (name: SummaryWithProgramRuns; is aggregate: False) */
    public partial class AccountSummaryWithProgramRunsModel
    {
        [Required]
        public string Id { get; set; }
    
        [Required]
        public string Name { get; set; }
    
        [Required]
        public AccountMasterClientInfoModel MasterClientInfo { get; set; }
    
        public AccountBusinessProfileModel BusinessProfile { get; set; }
    
        public AccountLicenseSummaryModel License { get; set; }
    
        public IEnumerable<ProgramRunWithProgramNameModel> ProgramRuns { get; set; }
    
        /// <summary>
        /// Required on this bool always passes, and an omitted value reads as false. ProgramRuns
        /// may be null.
        /// </summary>
        [Required]
        public bool HasMoreProgramRuns { get; set; }
    }
}
