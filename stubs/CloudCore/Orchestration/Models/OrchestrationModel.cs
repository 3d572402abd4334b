// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Models;

namespace ZettaVision.CloudCore.Domain.Orchestration.Models;

/// <summary>An orchestration as read back; the project's models add their own Input and Progress.</summary>
public class OrchestrationModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public TimeSpan Duration { get; set; }

    public OrchestrationStatusEnum Status { get; set; }

    public string Error { get; set; }

    public IEnumerable<OrchestrationHistoryItemModel> History { get; set; }
}
