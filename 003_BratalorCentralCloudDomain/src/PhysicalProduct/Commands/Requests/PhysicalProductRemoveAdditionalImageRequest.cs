/*
 * Names, by position, the additional image of a physical product that is to be removed.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

public class PhysicalProductRemoveAdditionalImageRequest : IPhysicalProductRequest
{
    /// <summary>
    /// The index starts at -1, below zero, so one left unset differs from any non-negative index.
    /// </summary>
    public PhysicalProductRemoveAdditionalImageRequest() =>
        this.AdditionalImageIndex = -1;

    public int AdditionalImageIndex { get; set; }
}
