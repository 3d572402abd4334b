/*
 * Carries the stored fields of a service as the handlers return them, with its ETag and aggregate
 * info; Name and Description are overwritten in place when a language is translated.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Service.Models;

/// <summary>
/// Read model of a service.
/// </summary>
public class ServiceModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Signature { get; set; }

    public ImageReferenceModel Image { get; set; }

    public IEnumerable<string> IndicationIds { get; set; }

    public IEnumerable<string> EmotionalIndicationIds { get; set; }

    public string EducationalUrl { get; set; }

    public bool Archived { get; set; }

    public bool Published { get; set; }
}
