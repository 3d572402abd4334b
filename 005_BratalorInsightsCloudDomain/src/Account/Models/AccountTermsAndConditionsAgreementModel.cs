/*
 * Records one terms agreement: version number, date, IP address and document id.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * TermsAndConditions.Agreement (name: AccountTermsAndConditionsAgreementModel; is aggregate: False) */
    public partial class AccountTermsAndConditionsAgreementModel
    {
        // Default constructor
        public AccountTermsAndConditionsAgreementModel()
        {
            // The document id starts as the literal "Unknown", so a new instance passes that
            // Required check before it is assigned. Version and Date are value types that always
            // pass Required.
            PandaDocDocumentId = "Unknown";
        }
    
        [Required]
        public int Version { get; set; }
    
        [Required]
        public DateTime Date { get; set; }
    
        [Required]
        public string IPAddress { get; set; }
    
        [Required]
        public string PandaDocDocumentId { get; set; }
    }
}
