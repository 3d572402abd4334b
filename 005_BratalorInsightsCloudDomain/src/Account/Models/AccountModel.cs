/*
 * The account aggregate model, implementing IAggregateModel, holds id, ETag and aggregate info
 * plus owner ids, master client, license, terms, settings, business profile, remote accounts and
 * referral data. The constructor seeds defaults. A Newtonsoft deserializer calls it first and then
 * overwrites only the members present in the input.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * Account (name: Account; is aggregate: True) */
    public partial class AccountModel: IAggregateModel
    {
        // Default constructor, initializes child aggregates to ensure nested aggregates and their properties are never null.  
        public AccountModel()
        {
            // Only TermsAndConditions is created here. Settings and MasterClientInfo are Required
            // yet start null, so a freshly built instance fails validation until both are
            // assigned.
            TermsAndConditions = new AccountTermsAndConditionsModel();
    
            // Every new instance gets this same literal referral code until another is assigned,
            // so uniqueness is not established here.
            ReferralCode = "referralcode";
    
            ShowProfessionalProducts = true;
        }
    
        [Required]
        public string Id { get; set; }
    
        public string ETag { get; set; }
        
        public AggregateInfoModel AggregateInfo { get; set; }
    
        public string CustomerId { get; set; }
    
        [Required]
        public string UserId { get; set; }
    
        [Required]
        public string Name { get; set; }
    
        [Required]
        public AccountMasterClientInfoModel MasterClientInfo { get; set; }
    
        public AccountLicenseModel License { get; set; }
    
        [Required]
        public AccountTermsAndConditionsModel TermsAndConditions { get; set; }
    
        [Required]
        public AccountSettingsModel Settings { get; set; }
    
        public AccountBusinessProfileModel BusinessProfile { get; set; }
    
        public IEnumerable<AccountRemoteAccountModel> RemoteAccounts { get; set; }
    
        public AccountProReferredByModel ProReferredBy { get; set; }
    
        [Required]
        public string ReferralCode { get; set; }
    
        public string RegistrationId { get; set; }
    
        [Required]
        public bool ShowProfessionalProducts { get; set; }
    }
}
