using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.System.Models;

/// <summary>
/// The short form of a body system.
/// </summary>
public class SystemSummaryModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string CategoryId { get; set; }

    public string Description { get; set; }

    public ImageReferenceModel Image { get; set; }
}
