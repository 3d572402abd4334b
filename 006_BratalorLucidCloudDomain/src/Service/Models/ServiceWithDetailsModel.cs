namespace Bratalor.Lucid.Cloud.Domain.Service.Models;

/// <summary>
/// A service with the indications it serves.
/// </summary>
public class ServiceWithDetailsModel
{
    public ServiceModel Service { get; set; }

    public IEnumerable<Bratalor.Lucid.Cloud.Domain.Indication.Models.IndicationSummaryModel> Indications { get; set; }

    public IEnumerable<Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models.EmotionalIndicationSummaryModel> EmotionalIndications { get; set; }
}
