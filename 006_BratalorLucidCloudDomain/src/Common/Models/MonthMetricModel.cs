/*
 * Carries a month's client-creation and scan counts plus first and last scan dates, and combines
 * two of them with Add. IsEmpty is true only when all twelve counts are zero and both dates are
 * null. Add sums each count field by field and keeps the earlier first-scan date and the later
 * last-scan date, so repeated calls can fold months into a running total.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// Client and scan counts over a month, or over all months up to one.
/// </summary>
public class MonthMetricModel
{
    public int ClientCreateCount { get; set; }

    public int ChildClientCreateCount { get; set; }

    public int NonChildClientCreateCount { get; set; }

    public int ScanCount { get; set; }

    public int ChildScanCount { get; set; }

    public int NonChildScanCount { get; set; }

    public int LocalScanCount { get; set; }

    public int RemoteScanCount { get; set; }

    public int ChildLocalScanCount { get; set; }

    public int ChildRemoteScanCount { get; set; }

    public int NonChildLocalScanCount { get; set; }

    public int NonChildRemoteScanCount { get; set; }

    public DateTime? FirstScanDate { get; set; }

    public DateTime? LastScanDate { get; set; }

    /// <summary>
    /// Any non-zero count, negative ones included, or a single set date makes this false; for
    /// example, all counts at zero with only LastScanDate set returns false.
    /// </summary>
    public bool IsEmpty() =>
        ClientCreateCount == 0 &&
        ChildClientCreateCount == 0 &&
        NonChildClientCreateCount == 0 &&
        ScanCount == 0 &&
        ChildScanCount == 0 &&
        NonChildScanCount == 0 &&
        LocalScanCount == 0 &&
        RemoteScanCount == 0 &&
        ChildLocalScanCount == 0 &&
        ChildRemoteScanCount == 0 &&
        NonChildLocalScanCount == 0 &&
        NonChildRemoteScanCount == 0 &&
        FirstScanDate == null && LastScanDate == null;

    /// <summary>
    /// The counts of both added up, with the earlier first and the later last scan date; a null side counts as empty.
    /// </summary>
    public static MonthMetricModel Add(MonthMetricModel a, MonthMetricModel b)
    {
        // Nulls become empty models, so Add(null, m) returns a new model with m's values and
        // Add(null, null) returns an empty one.
        a ??= new MonthMetricModel();
        b ??= new MonthMetricModel();
        // Each count is summed on its own; for example, ScanCount 3 and 4 give 7, and first-scan
        // dates of the 5th and the 2nd give the 2nd.
        return new MonthMetricModel
        {
            ClientCreateCount = a.ClientCreateCount + b.ClientCreateCount,
            ChildClientCreateCount = a.ChildClientCreateCount + b.ChildClientCreateCount,
            NonChildClientCreateCount = a.NonChildClientCreateCount + b.NonChildClientCreateCount,
            ScanCount = a.ScanCount + b.ScanCount,
            ChildScanCount = a.ChildScanCount + b.ChildScanCount,
            NonChildScanCount = a.NonChildScanCount + b.NonChildScanCount,
            LocalScanCount = a.LocalScanCount + b.LocalScanCount,
            RemoteScanCount = a.RemoteScanCount + b.RemoteScanCount,
            ChildLocalScanCount = a.ChildLocalScanCount + b.ChildLocalScanCount,
            ChildRemoteScanCount = a.ChildRemoteScanCount + b.ChildRemoteScanCount,
            NonChildLocalScanCount = a.NonChildLocalScanCount + b.NonChildLocalScanCount,
            NonChildRemoteScanCount = a.NonChildRemoteScanCount + b.NonChildRemoteScanCount,
            FirstScanDate = Earliest(a.FirstScanDate, b.FirstScanDate),
            LastScanDate = Latest(a.LastScanDate, b.LastScanDate),
        };
    }

    /// <summary>
    /// Null means no date, so Earliest(null, d) is d; otherwise the smaller date wins, and on equal
    /// dates b is returned with the same value.
    /// </summary>
    private static DateTime? Earliest(DateTime? a, DateTime? b) => a == null ? b : b == null ? a : a < b ? a : b;

    /// <summary>
    /// Mirrors Earliest: Latest(d, null) is d, and otherwise the larger date wins.
    /// </summary>
    private static DateTime? Latest(DateTime? a, DateTime? b) => a == null ? b : b == null ? a : a > b ? a : b;
}
