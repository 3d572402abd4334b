/*
 * Declares the storage read side for physical products: one product by id, and a PagedResult for
 * get-all. These are the same signatures as the first two overloads of
 * IPhysicalProductQueryHandler.
 */
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using ZettaVision.CloudCore.Domain;


namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Infrastructure;

public interface IPhysicalProductReader
{
    Task<PhysicalProductModel> HandleAsync(PhysicalProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PhysicalProductModel>> HandleAsync(PhysicalProductGetAllQuery query, CancellationToken cancellationToken = default);
}
