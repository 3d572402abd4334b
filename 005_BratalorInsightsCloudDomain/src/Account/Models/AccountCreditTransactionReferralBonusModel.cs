/*
 * Pairs an account id and a client id for a referral bonus transaction, and both strings are
 * optional.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * CreditTransactionReferralBonus (name: CreditTransactionReferralBonus; is aggregate: False) */
    public partial class AccountCreditTransactionReferralBonusModel
    {
        public string AccountId { get; set; }
    
        public string ClientId { get; set; }
    }
}
