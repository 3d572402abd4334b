/*
 * Carries one file stream model to upload as the product's image.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

public class PhysicalProductUploadImageRequest : IPhysicalProductRequest
{
    public FileStreamModel File { get; set; }
}
