/*
 * Carries a credit balance as a decimal alongside a sequence of credit transactions. Nothing here
 * recomputes Credit from those transactions.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * CreditDetails (name: CreditDetails; is aggregate: False) */
    public partial class AccountCreditDetailsModel
    {
        public decimal Credit { get; set; }
    
        public IEnumerable<AccountCreditTransactionModel> CreditTransactions { get; set; }
    }
}
