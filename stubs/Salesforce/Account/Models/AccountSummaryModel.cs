// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): an account row.
namespace Bratalor.Salesforce.Domain.Account.Models;

public class AccountSummaryModel
{
    public string Id { get; set; }
    public string ChargifyCustomerId { get; set; }
}
