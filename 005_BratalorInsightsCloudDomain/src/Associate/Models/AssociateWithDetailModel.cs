/*
 * Pairs an associate with a summary of the account it belongs to.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Models
{
    public class AssociateWithDetailModel
    {   
        public AssociateModel Associate {get; set;}
        public AccountSummaryModel Account {get;set;}
    }
}
