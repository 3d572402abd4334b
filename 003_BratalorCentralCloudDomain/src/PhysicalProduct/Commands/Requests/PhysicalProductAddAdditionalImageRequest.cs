/*
 * Carries one image model to add as an additional image of a physical product.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

public class PhysicalProductAddAdditionalImageRequest : IPhysicalProductRequest
{
    public MasterAndHtmlImageModel AdditionalImage { get; set; }
}
