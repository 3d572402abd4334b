/*
 * Pairs an account with a sequence of account summaries for its remote accounts. Neither member is
 * Required, so both may be null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * WithRemoteAccountsDetails (name: WithRemoteAccountsDetails; is aggregate: False) */
    public partial class AccountWithRemoteAccountsDetailsModel
    {
        public AccountModel Account { get; set; }
    
        public IEnumerable<AccountSummaryModel> RemoteAccounts { get; set; }
    }
}
