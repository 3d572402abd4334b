using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

/// <summary>
/// Holds no data; the request's type is its only content.
/// </summary>
public class PhysicalProductRemoveImageRequest : IPhysicalProductRequest
{
}
