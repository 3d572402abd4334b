/*
 * Tracks whether the current terms were agreed to, plus a sequence of agreements. AgreedToCurrent
 * is stored, not derived from Agreements here.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * TermsAndConditions (name: TermsAndConditions; is aggregate: False) */
    public partial class AccountTermsAndConditionsModel
    {
        public bool AgreedToCurrent { get; set; }
    
        public IEnumerable<AccountTermsAndConditionsAgreementModel> Agreements { get; set; }
    }
}
