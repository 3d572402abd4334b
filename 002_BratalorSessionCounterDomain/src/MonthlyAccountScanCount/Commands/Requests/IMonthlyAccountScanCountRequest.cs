namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands.Requests;

/// <summary>
/// Marks the requests that a MonthlyAccountScanCountCommand can carry.
/// </summary>
public interface IMonthlyAccountScanCountRequest
{
}
