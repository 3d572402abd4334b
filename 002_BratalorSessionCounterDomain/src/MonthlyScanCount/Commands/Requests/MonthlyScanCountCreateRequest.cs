/*
 * Carries the fourteen counts that either create a monthly scan count aggregate or, through Apply,
 * overwrite an existing one: client and scan counts plus five per-kind scan counts, each paired
 * with a Total counterpart.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands.Requests;

public class MonthlyScanCountCreateRequest : IMonthlyScanCountRequest, IAggregateRequest
{
    public int ClientCount { get; set; }
    public int ScanCount { get; set; }
    public int TotalClientCount { get; set; }
    public int TotalScanCount { get; set; }
    public int EvoxScanCount { get; set; }
    public int TotalEvoxScanCount { get; set; }
    public int EliteScanCount { get; set; }
    public int TotalEliteScanCount { get; set; }
    public int SelectScanCount { get; set; }
    public int TotalSelectScanCount { get; set; }
    public int BalanceScanCount { get; set; }
    public int TotalBalanceScanCount { get; set; }
    public int CompassScanCount { get; set; }
    public int TotalCompassScanCount { get; set; }
}
