/*
 * Answers by-id and list queries for monthly account scan counts by passing each query straight to
 * the reader and returning its result unchanged. The by-id query yields a single model, and the
 * list query yields a paged result. No checks or mapping happen here.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;

public class MonthlyAccountScanCountQueryHandler : IMonthlyAccountScanCountQueryHandler
{
    private readonly IMonthlyAccountScanCountReader monthlyAccountScanCountReader;

    public MonthlyAccountScanCountQueryHandler(IMonthlyAccountScanCountReader monthlyAccountScanCountReader)
    {
        this.monthlyAccountScanCountReader = monthlyAccountScanCountReader;
    }

    /// <summary>
    /// ConfigureAwait(false) lets the continuation resume without the caller's synchronization
    /// context, as in the other handlers.
    /// </summary>
    public async Task<MonthlyAccountScanCountModel> HandleAsync(MonthlyAccountScanCountGetByIdQuery query)
    {
        return await monthlyAccountScanCountReader.HandleAsync(query).ConfigureAwait(false);
    }

    public async Task<PagedResult<MonthlyAccountScanCountModel>> HandleAsync(
        MonthlyAccountScanCountGetAllQuery query)
    {
        return await monthlyAccountScanCountReader.HandleAsync(query).ConfigureAwait(false);
    }
}
