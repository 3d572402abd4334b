// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): lists accounts, by Chargify customer id.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Salesforce.Domain.Account.Queries;

public class AccountGetAllSummariesQuery
{
    public PageParametersModel PageParameters { get; set; }
    public string ChargifyCustomerId { get; set; }
}
