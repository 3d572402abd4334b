/*
 * Carries the data for adding a physical product: an internal-only flag and id lists for
 * categories and related physical and software products.
 */
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

public class PhysicalProductAddRequest : IPhysicalProductRequest
{
    /// <summary>
    /// Sets InternalOnly to false, the same value a bool gets by default, so a new request starts
    /// as not internal-only.
    /// </summary>
    public PhysicalProductAddRequest() =>
        this.InternalOnly = false;

    public bool InternalOnly { get; set; }

    public IEnumerable<string> CategoryIds { get; set; }

    public IEnumerable<string> RelatedPhysicalProductIds { get; set; }

    public IEnumerable<string> RelatedSoftwareProductIds { get; set; }
}
