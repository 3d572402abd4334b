namespace Bratalor.SessionCounter.Domain.ScanCountRun.Commands.Requests;

/// <summary>
/// Marks the requests that a ScanCountRunCommand can carry.
/// </summary>
public interface IScanCountRunRequest
{
}
