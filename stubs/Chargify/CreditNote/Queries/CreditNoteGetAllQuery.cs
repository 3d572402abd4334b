// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.CreditNote.Queries;

public class CreditNoteGetAllQuery
{
    public long SubscriptionId { get; set; }
    public bool Applications { get; set; }
    public bool Discounts { get; set; }
    public bool Taxes { get; set; }
    public bool LineItems { get; set; }
    public bool Refunds { get; set; }
    public PageParametersModel PageParameters { get; set; }
}
