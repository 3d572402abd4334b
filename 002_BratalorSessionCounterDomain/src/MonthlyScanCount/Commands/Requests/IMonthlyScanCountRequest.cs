namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands.Requests;

/// <summary>
/// Marks the requests that a MonthlyScanCountCommand can carry.
/// </summary>
public interface IMonthlyScanCountRequest
{
}
