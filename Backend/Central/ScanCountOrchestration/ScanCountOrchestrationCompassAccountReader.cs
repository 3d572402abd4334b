using Backend.SessionCounter;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;

namespace Backend.Central.ScanCountOrchestration;

/// <summary>The ids of the Compass service's accounts (its stand-in, as the scan count runs read it), a hundred a page.</summary>
public class ScanCountOrchestrationCompassAccountReader : IScanCountOrchestrationCompassAccountReader
{
    private readonly ScanSources sources;

    public ScanCountOrchestrationCompassAccountReader(ScanSources sources)
    {
        this.sources = sources;
    }

    public Task<PagedResult<string>> GetAllAccountIdsAsync(string continuationToken)
    {
        List<string> ids;
        lock (sources.Compass.Lock)
            ids = sources.Compass.Accounts.Select(a => a.Id).ToList();
        return Task.FromResult(Backend.Central.SetupOrchestration.CentralPage.Of(ids, new ZettaVision.CloudCore.Domain.Models.PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 100 }));
    }
}
