/*
 * Answers by-id, list and last-run queries for scan count runs by forwarding each to the reader
 * and returning its result unchanged. The create handler in ScanCountRunCommandHandler calls the
 * reader's last-run and next-id queries directly, and this class has no next-id handler.
 */
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.ScanCountRun.Infrastructure;
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.ScanCountRun.Models;

namespace Bratalor.SessionCounter.Domain.ScanCountRun.Queries;

public class ScanCountRunQueryHandler : IScanCountRunQueryHandler
{
    private readonly IScanCountRunReader scanCountRunReader;

    public ScanCountRunQueryHandler(IScanCountRunReader scanCountRunReader)
    {
        this.scanCountRunReader = scanCountRunReader;
    }

    public async Task<ScanCountRunModel> HandleAsync(ScanCountRunGetByIdQuery query)
    {
        return await scanCountRunReader.HandleAsync(query).ConfigureAwait(false);
    }

    public async Task<PagedResult<ScanCountRunModel>> HandleAsync(ScanCountRunGetAllQuery query)
    {
        return await scanCountRunReader.HandleAsync(query).ConfigureAwait(false);
    }

    /// <summary>
    /// Uses the same reader lookup as the create handler's already-running check.
    /// </summary>
    public async Task<ScanCountRunModel> HandleAsync(ScanCountRunGetLastQuery query)
    {
        return await scanCountRunReader.HandleAsync(query).ConfigureAwait(false);
    }
}
