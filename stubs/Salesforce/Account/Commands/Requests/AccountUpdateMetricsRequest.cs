// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): the scan metrics written to an account.
namespace Bratalor.Salesforce.Domain.Account.Commands.Requests;

/// <summary>
/// Seven product lines, each with a first and latest scan date and a scan count; counts default to
/// zero.
/// </summary>
public class AccountUpdateMetricsRequest
{
    public DateTime? FirstScanDateBalance { get; set; }
    public DateTime? LatestScanDateBalance { get; set; }
    public int ScanCountBalance { get; set; }
    public DateTime? FirstScanDateCompass5 { get; set; }
    public DateTime? LatestScanDateCompass5 { get; set; }
    public int ScanCountCompass5 { get; set; }
    public DateTime? FirstScanDateSelect { get; set; }
    public DateTime? LatestScanDateSelect { get; set; }
    public int ScanCountSelect { get; set; }
    public DateTime? FirstScanDateElite { get; set; }
    public DateTime? LatestScanDateElite { get; set; }
    public int ScanCountElite { get; set; }
    public DateTime? FirstScanDateEvox { get; set; }
    public DateTime? LatestScanDateEvox { get; set; }
    public int ScanCountEvox { get; set; }
    public DateTime? FirstScanDateCompass2 { get; set; }
    public DateTime? LatestScanDateCompass2 { get; set; }
    public int ScanCountCompass2 { get; set; }
    public DateTime? FirstScanDateLink { get; set; }
    public DateTime? LatestScanDateLink { get; set; }
    public int ScanCountLink { get; set; }
}
