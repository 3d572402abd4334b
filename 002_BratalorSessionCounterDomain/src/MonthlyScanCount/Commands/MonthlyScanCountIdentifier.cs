/*
 * Addresses one program-level monthly scan count record by program id and record id, with an
 * optional ETag. The parameterless constructor leaves all three to be set later.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands;

public class MonthlyScanCountIdentifier : AggregateIdentifier
{
    public MonthlyScanCountIdentifier() { }

    public MonthlyScanCountIdentifier(string programId, string id)
    {
        this.ProgramId = programId;
        this.Id = id;
    }

    public MonthlyScanCountIdentifier(string programId, string id, string eTag)
    {
        this.ProgramId = programId;
        this.Id = id;
        this.ETag = eTag;
    }

    [Identifier("Programs")]
    public string ProgramId { get; set; }

    [Identifier("MonthlyScanCounts")]
    public override sealed string Id { get; set; }
}
