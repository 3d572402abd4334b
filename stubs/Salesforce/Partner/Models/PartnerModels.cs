// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): the partner record and its rows.
using Bratalor.Salesforce.Domain.Account.Models;

namespace Bratalor.Salesforce.Domain.Partner.Models;

public class PartnerModel
{
    public string Id { get; set; }
    public string PaymentMethod { get; set; }
    public string TaxIdNumber { get; set; }
    public string PaymentEmail { get; set; }
    public string AchBankName { get; set; }
    public string AchAccountNumber { get; set; }
    public string AchRoutingNumber { get; set; }
}

public class PartnerSummaryModel
{
    public string Id { get; set; }
}

public class PartnerSummaryWithAccountSummaryModel
{
    public string Id { get; set; }
    public AccountSummaryModel AccountSummary { get; set; }
}
