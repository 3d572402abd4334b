/*
 * Records a referring account id and the date. Both are Required, though the DateTime check always
 * passes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * ProReferredBy (name: ProReferredBy; is aggregate: False) */
    public partial class AccountProReferredByModel
    {
        [Required]
        public string AccountId { get; set; }
    
        [Required]
        public DateTime Date { get; set; }
    }
}
