/*
 * Read side for cached customer deposits: a by-id query returns a single deposit entry, while a
 * get-all query returns a page of them.
 */
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Models;
using Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCustomerDeposit.Infrastructure;

public interface ICachedCustomerDepositReader
{
    Task<CachedCustomerDepositModel> HandleAsync(CachedCustomerDepositGetByIdQuery query);

    Task<PagedResult<CachedCustomerDepositModel>> HandleAsync(CachedCustomerDepositGetAllQuery query);
}
