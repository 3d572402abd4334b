/*
 * Looks up one scan count run by id; Id is not marked Required.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Queries;

public class ScanCountRunGetByIdQuery
{
    [Identifier("ScanCountRuns")]
    public string Id { get; set; }
}
