/*
 * Carries the counts for one account's month: monthly and Total values for clients, scans and each
 * of the five products. The aggregate's constructor and Apply copy every property one to one, so a
 * new field must be added in both places to be stored.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands.Requests;

public class MonthlyAccountScanCountCreateRequest : IMonthlyAccountScanCountRequest, IAggregateRequest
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
