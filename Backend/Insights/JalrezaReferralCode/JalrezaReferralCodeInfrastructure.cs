// Stand-in for the Jalreza partner service: the referral codes of its practitioners (the setting
// Insights:Jalreza:ReferralCodes) and the packs ("PakCid") it is asked to make, kept in the Insights store.
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCode.Infrastructure;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain.Storage;
using SyncReader = Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure.IJalrezaReferralCodeReader;

namespace Backend.Insights.JalrezaReferralCode;

/// <summary>
/// One instance serves both the domain's reader and the sync orchestration's reader, which the
/// alias SyncReader names, from the same list of codes.
/// </summary>
public class JalrezaReferralCodeReader : IJalrezaReferralCodeReader, SyncReader
{
    private readonly List<string> codes;

    public JalrezaReferralCodeReader(IConfiguration configuration)
    {
        // A missing section binds to null, which is replaced with an empty list, so GetAllAsync
        // never returns null.
        codes = configuration.GetSection("Insights:Jalreza:ReferralCodes").Get<List<string>>() ?? new List<string>();
    }

    /// <summary>
    /// Each call hands out a fresh copy, so a caller that changes its result cannot alter the
    /// configured codes.
    /// </summary>
    public Task<IEnumerable<string>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<string>>(codes.ToList());
}

public class JalrezaPakCidRepository : IJalrezaPakCidRepository
{
    private readonly InsightsStore store;
    private readonly IdSequence ids;

    public JalrezaPakCidRepository(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public async Task<string> CreateJalrezaPakCidAsync(JalrezaPakCidRequest jalrezaPakCidRequest, CancellationToken cancellationToken = default)
    {
        // The check comes before the id is drawn, so a null request uses up no sequence number.
        if (jalrezaPakCidRequest == null)
            throw new ArgumentNullException(nameof(jalrezaPakCidRequest));
        // The sequence value is left-padded to six digits, so 42 becomes "PAK000042". A value
        // longer than six characters is kept whole.
        var cid = "PAK" + (await ids.NextAsync("JalrezaPakCids")).PadLeft(6, '0');
        // The request is stored as JSON under JalrezaPakCids/{cid}, so each pack is found by the
        // same id that is returned.
        store.Insert($"JalrezaPakCids/{cid}", StoreJson.ToJObject(jalrezaPakCidRequest), null);
        return cid;
    }
}
