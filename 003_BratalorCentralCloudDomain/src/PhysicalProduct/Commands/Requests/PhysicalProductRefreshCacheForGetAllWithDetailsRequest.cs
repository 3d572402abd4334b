/*
 * Holds no data; the request's type alone is its content.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

public class PhysicalProductRefreshCacheForGetAllWithDetailsRequest : IPhysicalProductRequest
{
}
