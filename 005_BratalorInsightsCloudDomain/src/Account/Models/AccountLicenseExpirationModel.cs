using System;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * AccountLicenseExpirationModel (name: AccountLicenseExpiration; is aggregate: False) */
    public partial class AccountLicenseExpirationModel
    {
        /// <summary>
        /// Date marks when the licence expires, and KillDate when access is finally cut off.
        /// </summary>
        public DateTime Date { get; set; }
    
        public DateTime KillDate { get; set; }
    }
}
