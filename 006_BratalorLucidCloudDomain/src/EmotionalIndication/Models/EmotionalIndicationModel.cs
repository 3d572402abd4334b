/*
 * Is returned by the repository and the readers; the query handler may overwrite Name and
 * Description with translated text.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;

/// <summary>
/// Read model of a emotionalindication.
/// </summary>
public class EmotionalIndicationModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public bool Archived { get; set; }

    public bool Published { get; set; }
}
