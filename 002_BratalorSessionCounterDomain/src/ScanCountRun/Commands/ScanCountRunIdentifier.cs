/*
 * Addresses a scan count run by id alone, with an optional ETag; the create handler fills Id
 * itself from the next-id query.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Commands;

public class ScanCountRunIdentifier : AggregateIdentifier
{
    public ScanCountRunIdentifier()
    {
    }

    public ScanCountRunIdentifier(string id)
    {
        Id = id;
    }

    public ScanCountRunIdentifier(string id, string eTag)
    {
        Id = id;
        ETag = eTag;
    }

    [Identifier("ScanCountRuns")]
    public override sealed string Id { get; set; }
}
