/*
 * Flat read model of a biomarker returned by the query handler, whose Name and Description may be
 * overwritten with translations before reaching callers.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Models;

/// <summary>
/// Read model of a biomarker.
/// </summary>
public class BiomarkerModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Signature { get; set; }

    public bool Archived { get; set; }

    public bool Published { get; set; }
}
