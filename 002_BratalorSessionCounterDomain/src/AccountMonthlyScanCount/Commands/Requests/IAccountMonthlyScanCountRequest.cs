namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands.Requests;

/// <summary>
/// Marks the requests that a AccountMonthlyScanCountCommand can carry.
/// </summary>
public interface IAccountMonthlyScanCountRequest
{
}
