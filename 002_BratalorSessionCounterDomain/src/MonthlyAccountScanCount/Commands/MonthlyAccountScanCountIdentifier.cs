/*
 * Addresses one monthly account scan count by program, month and id, with an optional ETag held by
 * the base AggregateIdentifier. The parameterless constructor leaves every key null. Id is a
 * sealed override, so derived types can't replace it.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands;

public class MonthlyAccountScanCountIdentifier : AggregateIdentifier
{
    public MonthlyAccountScanCountIdentifier()
    {
    }

    public MonthlyAccountScanCountIdentifier(string programId, string monthId, string id)
    {
        ProgramId = programId;
        MonthId = monthId;
        Id = id;
    }

    public MonthlyAccountScanCountIdentifier(string programId, string monthId, string id, string eTag)
    {
        ProgramId = programId;
        MonthId = monthId;
        Id = id;
        ETag = eTag;
    }

    [Identifier("Programs")] public string ProgramId { get; set; }

    [Identifier("Months")] public string MonthId { get; set; }

    [Identifier("MonthlyAccountScanCounts")]
    public sealed override string Id { get; set; }
}
