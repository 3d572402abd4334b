// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): partner queries.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Salesforce.Domain.Partner.Queries;

public class PartnerGetByIdQuery
{
    public string Id { get; set; }
}

public class PartnerGetAllSummariesQuery
{
    public PageParametersModel PageParameters { get; set; }
    public string AccountId { get; set; }
}

public class PartnerGetAllWithChargifyCustomerIdQuery
{
    public PageParametersModel PageParameters { get; set; }
    public bool SyncedToChargify { get; set; }
    public string AfterId { get; set; }
}
