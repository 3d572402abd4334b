// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Models;

namespace ZettaVision.CloudCore.Domain.Run.Models;

/// <summary>A run as read back: its state, how long it took and the error that ended it, if any.</summary>
public class RunModel : IAggregateModel
{
    public RunModel()
    {
    }

    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public RunStateEnum State { get; set; }

    public DateTime RunDate { get; set; }

    public TimeSpan Duration { get; set; }

    public string Error { get; set; }
}
