/*
 * Records one credit transaction with its id, date, type, description and decimal credit amount.
 * ReferralBonus optionally adds an account id and client id, and may be null.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * CreditTransaction (name: CreditTransaction; is aggregate: False) */
    public partial class AccountCreditTransactionModel
    {
        public string Id { get; set; }
    
        public DateTime Date { get; set; }
    
        public AccountCreditTransactionTypeEnum Type { get; set; }
    
        public string Description { get; set; }
    
        public AccountCreditTransactionReferralBonusModel ReferralBonus { get; set; }
    
        public decimal Credit { get; set; }
    }
}
