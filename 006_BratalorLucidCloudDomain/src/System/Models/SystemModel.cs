/*
 * Read model of a system returned by the system commands and queries; Name and Description hold
 * translated text when a query asks for a language.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.System.Models;

/// <summary>
/// Read model of a body system.
/// </summary>
public class SystemModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public string Name { get; set; }

    public string CategoryId { get; set; }

    public string Description { get; set; }

    public ImageReferenceModel Image { get; set; }

    /// <summary>
    /// May be null; the details query treats null and empty alike.
    /// </summary>
    public IEnumerable<string> BiomarkerIds { get; set; }

    public bool Archived { get; set; }

    public bool Published { get; set; }
}
