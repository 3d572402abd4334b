/*
 * Keeps the Jalreza referral code sync orchestration's state in the InsightsStore through the
 * generic orchestration repository and reader bases. The file that the sync produces goes to
 * InsightsBlobs under a single fixed key.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.JalrezaReferralCodeSyncOrchestration;

public class JalrezaReferralCodeSyncOrchestrationRepository : OrchestrationRepository<JalrezaReferralCodeSyncOrchestrationIdentifier, JalrezaReferralCodeSyncOrchestrationModel>, IJalrezaReferralCodeSyncOrchestrationRepository
{
    /// <summary>
    /// Only passes the store to OrchestrationRepository, which does all the saving.
    /// </summary>
    public JalrezaReferralCodeSyncOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class JalrezaReferralCodeSyncOrchestrationReader : InsightsOrchestrationReader<JalrezaReferralCodeSyncOrchestrationIdentifier, JalrezaReferralCodeSyncOrchestrationModel>, IJalrezaReferralCodeSyncOrchestrationReader
{
    /// <summary>
    /// Every query that the reader interface requires is answered by the inherited
    /// InsightsOrchestrationReader.
    /// </summary>
    public JalrezaReferralCodeSyncOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>The referral-code file the sync writes (one file, replaced on each run).</summary>
public class JalrezaReferralCodeFileRepository : IJalrezaReferralCodeFileRepository
{
    private readonly InsightsBlobs files;

    public JalrezaReferralCodeFileRepository(InsightsBlobs files)
    {
        this.files = files;
    }

    public Task InsertAsync(byte[] bytes, CancellationToken cancellationToken = default)
    {
        // The bytes are stored as given, and nothing here checks that they hold JSON despite the
        // .json name.
        files.Put("JalrezaReferralCode/referralcodes.json", bytes);
        return Task.CompletedTask;
    }
}
