// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): lists the commissions of one referrer from a date on.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Salesforce.Domain.Commission.Queries;

public class CommissionGetAllSummariesQuery
{
    public PageParametersModel PageParameters { get; set; }
    public DateTime CreatedOnOrAfter { get; set; }
    public string ReferredById { get; set; }
}
