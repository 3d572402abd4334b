/*
 * Carries a physical product's changed state: archived and internal-only flags plus id lists for
 * categories and related products.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

public class PhysicalProductChangeRequest : IPhysicalProductRequest
{
    /// <summary>
    /// InternalOnly starts false, as does Archived by its bool default.
    /// </summary>
    public PhysicalProductChangeRequest() =>
        this.InternalOnly = false;

    public bool Archived { get; set; }

    public bool InternalOnly { get; set; }

    public IEnumerable<string> CategoryIds { get; set; }

    public IEnumerable<string> RelatedPhysicalProductIds { get; set; }

    public IEnumerable<string> RelatedSoftwareProductIds { get; set; }
}
