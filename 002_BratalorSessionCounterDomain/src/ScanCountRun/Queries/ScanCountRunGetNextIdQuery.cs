/*
 * Parameterless query the create handler sends to get the id for a new run.
 */
namespace Bratalor.SessionCounter.Domain.ScanCountRun.Queries;

public class ScanCountRunGetNextIdQuery
{
}
