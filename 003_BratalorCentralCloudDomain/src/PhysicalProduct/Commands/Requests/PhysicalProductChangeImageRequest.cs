using Bratalor.Central.Cloud.Domain.Common.Models;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

/// <summary>
/// Carries the image model that is to replace a physical product's image.
/// </summary>
public class PhysicalProductChangeImageRequest : IPhysicalProductRequest
{
    public MasterAndHtmlImageModel Image { get; set; }
}
