// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.CreditNote.Models;

public class CreditNoteModel
{
    public string Uid { get; set; }
    public long SubscriptionId { get; set; }
    public long SequenceNumber { get; set; }
    public DateTime IssueDate { get; set; }
    public string Memo { get; set; }
    public decimal AppliedAmount { get; set; }
    public List<CreditNoteApplicationModel> Applications { get; set; } = new();
    public List<CreditNoteRefundModel> Refunds { get; set; } = new();
}

public class CreditNoteApplicationModel
{
    public string InvoiceUid { get; set; }
    public decimal AppliedAmount { get; set; }
}

public class CreditNoteRefundModel
{
    public long TransactionId { get; set; }
    public decimal AppliedAmount { get; set; }
}
