/*
 * Holds one account's scan count record as reads return it: program, account and record ids, ETag
 * and aggregate info, then client and scan counts, each with a Total counterpart. The handler's
 * date filter parses Id as an integer, so that path expects numeric ids.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;

public class AccountMonthlyScanCountModel : IAggregateModel
{
    public string ProgramId { get; set; }
    public string AccountId { get; set; }
    public string Id { get; set; }
    public string ETag { get; set; }
    public AggregateInfoModel AggregateInfo { get; set; }
    public int ClientCount { get; set; }
    public int ScanCount { get; set; }
    public int TotalClientCount { get; set; }
    public int TotalScanCount { get; set; }
    public int EvoxScanCount { get; set; }
    public int EliteScanCount { get; set; }
    public int SelectScanCount { get; set; }
    public int BalanceScanCount { get; set; }
    public int CompassScanCount { get; set; }
    public int TotalEvoxScanCount { get; set; }
    public int TotalEliteScanCount { get; set; }
    public int TotalSelectScanCount { get; set; }
    public int TotalBalanceScanCount { get; set; }
    public int TotalCompassScanCount { get; set; }
}
