/*
 * Parameterless query for the most recent run, used by the create handler's running check.
 */
namespace Bratalor.SessionCounter.Domain.ScanCountRun.Queries;

public class ScanCountRunGetLastQuery
{
}
