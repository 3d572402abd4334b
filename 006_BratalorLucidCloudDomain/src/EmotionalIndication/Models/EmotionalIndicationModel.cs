using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;

/// <summary>
/// SHELL
/// </summary>
public class EmotionalIndicationModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }
}
