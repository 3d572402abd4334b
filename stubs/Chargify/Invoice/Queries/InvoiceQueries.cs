// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Invoice.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.Invoice.Queries;

public class InvoiceGetAllQuery
{
    public long? SubscriptionId { get; set; }
    public InvoiceDateFieldEnum? DateField { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public SortEnum? Sort { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class InvoiceGetByIdQuery
{
    public string Uid { get; set; }
}
