// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): a commission row.
namespace Bratalor.Salesforce.Domain.Commission.Models;

public class CommissionSummaryModel
{
    public DateTimeOffset CreatedDate { get; set; }
    public string ReferralName { get; set; }
    public string ProductName { get; set; }
    public string Status { get; set; }
    public decimal? Amount { get; set; }
    public DateTimeOffset? DatePaid { get; set; }
}
