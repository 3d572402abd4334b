/*
 * Read side for cached customers; overloads are chosen by query type, returning one entry by id or
 * a paged list.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomer.Infrastructure;

public interface ICachedCustomerReader
{
    Task<CachedCustomerModel> HandleAsync(CachedCustomerGetByIdQuery query);

    Task<PagedResult<CachedCustomerModel>> HandleAsync(CachedCustomerGetAllQuery query);
}
