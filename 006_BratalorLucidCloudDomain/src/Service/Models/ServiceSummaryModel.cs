using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Service.Models;

/// <summary>
/// The short form of a service.
/// </summary>
public class ServiceSummaryModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public ImageReferenceModel Image { get; set; }
}
