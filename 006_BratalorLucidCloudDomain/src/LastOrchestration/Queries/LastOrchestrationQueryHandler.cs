/*
 * Builds a status list holding the most recent run of each of eleven orchestration kinds.
 * HandleAsync asks each reader for its last run in turn through AddOrchestrationAsync, which
 * labels the result with a fixed type name and leaves out kinds that have no run. It then stamps
 * elapsed time on runs that are running or ended with error, and merges per-type thresholds from
 * the settings reader. Next it filters by whether the warning threshold is reached, if the query
 * asks for that, and sorts by type. The steps share only the local list, and their order matters
 * because the filter needs both the elapsed time and the thresholds.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.LastOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.LastOrchestration.Models;
using ZettaVision.CloudCore.Domain.LastOrchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;

namespace Bratalor.Lucid.Cloud.Domain.LastOrchestration.Queries;

public class LastOrchestrationQueryHandler : ILastOrchestrationQueryHandler
{
    /// <summary>
    /// Takes one reader per orchestration kind plus the settings reader. Adding a kind takes a new
    /// parameter, a new field and a new AddOrchestrationAsync call in HandleAsync.
    /// </summary>
    public LastOrchestrationQueryHandler(
        ILastOrchestrationSettingsReader lastOrchestrationSettingsReader,
        ISetupOrchestrationReader setupOrchestrationReader,
        IEnglishTextSyncOrchestrationReader englishTextSyncOrchestrationReader,
        ILastOrchestrationMonitorOrchestrationReader lastOrchestrationMonitorOrchestrationReader,
        IAppTranslationImportOrchestrationReader appTranslationImportOrchestrationReader,
        IAppTranslationExportOrchestrationReader appTranslationExportOrchestrationReader,
        ITextTranslationImportOrchestrationReader textTranslationImportOrchestrationReader,
        ITextTranslationExportOrchestrationReader textTranslationExportOrchestrationReader,
        IReminderOrchestrationReader reminderOrchestrationReader,
        IRoleSyncOrchestrationReader roleSyncOrchestrationReader,
        IMonthMetricOrchestrationReader monthMetricOrchestrationReader,
        IAccountMetricOrchestrationReader accountMetricOrchestrationReader)
    {
        this.lastOrchestrationSettingsReader = lastOrchestrationSettingsReader;
        this.setupOrchestrationReader = setupOrchestrationReader;
        this.englishTextSyncOrchestrationReader = englishTextSyncOrchestrationReader;
        this.lastOrchestrationMonitorOrchestrationReader = lastOrchestrationMonitorOrchestrationReader;
        this.appTranslationImportOrchestrationReader = appTranslationImportOrchestrationReader;
        this.appTranslationExportOrchestrationReader = appTranslationExportOrchestrationReader;
        this.textTranslationImportOrchestrationReader = textTranslationImportOrchestrationReader;
        this.textTranslationExportOrchestrationReader = textTranslationExportOrchestrationReader;
        this.reminderOrchestrationReader = reminderOrchestrationReader;
        this.roleSyncOrchestrationReader = roleSyncOrchestrationReader;
        this.monthMetricOrchestrationReader = monthMetricOrchestrationReader;
        this.accountMetricOrchestrationReader = accountMetricOrchestrationReader;
    }

    private readonly ILastOrchestrationSettingsReader lastOrchestrationSettingsReader;
    private readonly ISetupOrchestrationReader setupOrchestrationReader;
    private readonly IEnglishTextSyncOrchestrationReader englishTextSyncOrchestrationReader;
    private readonly ILastOrchestrationMonitorOrchestrationReader lastOrchestrationMonitorOrchestrationReader;
    private readonly IAppTranslationImportOrchestrationReader appTranslationImportOrchestrationReader;
    private readonly IAppTranslationExportOrchestrationReader appTranslationExportOrchestrationReader;
    private readonly ITextTranslationImportOrchestrationReader textTranslationImportOrchestrationReader;
    private readonly ITextTranslationExportOrchestrationReader textTranslationExportOrchestrationReader;
    private readonly IReminderOrchestrationReader reminderOrchestrationReader;
    private readonly IRoleSyncOrchestrationReader roleSyncOrchestrationReader;
    private readonly IMonthMetricOrchestrationReader monthMetricOrchestrationReader;
    private readonly IAccountMetricOrchestrationReader accountMetricOrchestrationReader;

    /// <summary>
    /// Returns the last run per kind. When query.PastWarningThreshold is true, only runs at or over
    /// their warning threshold remain. When it is false, only the rest remain, including runs with
    /// no elapsed time or no threshold. When it is null, all remain. An exception other than
    /// not-found from any reader aborts the whole query.
    /// </summary>
    public async Task<IEnumerable<LastOrchestrationModel>> HandleAsync(LastOrchestrationGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // Holds one entry per kind that has a last run. The helpers below change these entries in
        // place before the list is replaced by the filtered and sorted copies.
        List<LastOrchestrationModel> lastOrchestrations = new List<LastOrchestrationModel>();

        // Readers are awaited one after another, not in parallel. The string passed here becomes
        // the entry's Type and is the key matched against the settings.
        await AddOrchestrationAsync(async () => await setupOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "SetupOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await englishTextSyncOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "EnglishTextSyncOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await reminderOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "ReminderOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await lastOrchestrationMonitorOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "LastOrchestrationMonitorOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await appTranslationImportOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "AppTranslationImportOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await appTranslationExportOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "AppTranslationExportOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await textTranslationImportOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "TextTranslationImportOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await textTranslationExportOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "TextTranslationExportOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await roleSyncOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "RoleSyncOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await monthMetricOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "MonthMetricOrchestration",
            lastOrchestrations).ConfigureAwait(false);
        await AddOrchestrationAsync(async () => await accountMetricOrchestrationReader.HandleAsync(new ZettaVision.CloudCore.Domain.Orchestration.Queries.OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false),
            "AccountMetricOrchestration",
            lastOrchestrations).ConfigureAwait(false);

        // Must run before the filter, because PastWarningThreshold reads RuntimeSinceLastModified,
        // which stays unset until this call.
        SetOrchestrationTimeSinceLastModifiedForAll(lastOrchestrations);
        // Settings are read once per call, after all reader lookups have finished.
        var settings = await lastOrchestrationSettingsReader.ReadFromCacheAsync(cancellationToken).ConfigureAwait(false);
        // Fills WarningThreshold and AutoRestartThreshold by matching Type. Entries whose Type has
        // no setting are left unchanged.
        ApplySettings(lastOrchestrations, settings);

        if (query.PastWarningThreshold != null)
        {
            // ToList runs the filter at once over the entries as they now stand, with elapsed
            // times and thresholds already set.
            lastOrchestrations = lastOrchestrations.Where(l =>
            {
                return PastWarningThreshold(l) == query.PastWarningThreshold.Value;
            }).ToList();
        }

        // Sorting by Type with the default string comparer makes the output order independent of
        // the order the readers were called in.
        lastOrchestrations = lastOrchestrations.OrderBy(l =>
        {
            return l.Type;
        }).ToList();

        return lastOrchestrations;
    }

    /// <summary>
    /// Reports whether the elapsed time has reached the warning threshold, with equality counting
    /// as past. Example: 20 minutes elapsed against a 20-minute threshold gives true, and 19
    /// minutes gives false.
    /// </summary>
    private bool PastWarningThreshold(LastOrchestrationModel lastOrchestration)
    {
        // No elapsed time means the run is neither running nor ended with error, so it is never
        // flagged.
        if (lastOrchestration.RuntimeSinceLastModified == null)
        {
            return false;
        }

        // A kind with no warning threshold is never flagged, however long it has run.
        if (lastOrchestration.WarningThreshold == null)
        {
            return false;
        }

        // Both values are non-null here because of the two checks above, so this is a plain
        // TimeSpan comparison.
        if (lastOrchestration.RuntimeSinceLastModified < lastOrchestration.WarningThreshold)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gives the time since the run was last modified, but only for Running or CompletedWithError
    /// runs; every other status yields null. Example: a running entry last modified 45 minutes ago
    /// yields 00:45:00.
    /// </summary>
    private TimeSpan? CalculateOrchestrationTimeSinceLastModified(LastOrchestrationModel lastOrchestration)
    {
        if (lastOrchestration == null)
        {
            return null;
        }

        var isRunning = lastOrchestration.Status == ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationStatusEnum.Running;
        var isCompletedWithError = lastOrchestration.Status == ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationStatusEnum.CompletedWithError;
        var shouldSetRuntimeSinceLastModified = isRunning || isCompletedWithError;

        // DateTime subtraction ignores Kind, so the result is correct only when LastModifiedDate
        // holds a UTC time.
        return shouldSetRuntimeSinceLastModified ? DateTime.UtcNow - lastOrchestration.AggregateInfo.LastModifiedDate : null;
    }

    /// <summary>
    /// Copies both thresholds from the setting whose Type matches each entry's Type. A match
    /// overwrites both, even with null values.
    /// </summary>
    private void ApplySettings(IEnumerable<LastOrchestrationModel> lastOrchestrations, IEnumerable<ZettaVision.CloudCore.Domain.LastOrchestration.Models.LastOrchestrationSettingModel> settings)
    {
        // A null or empty list, or null or empty settings below, ends the method without any
        // change.
        if (lastOrchestrations == null || !lastOrchestrations.Any())
        {
            return;
        }

        if (settings == null || !settings.Any())
        {
            return;
        }

        // ToDictionary throws if two settings share a Type, so setting types must be unique.
        // Matching is case-sensitive under the default string comparer.
        var dictionary = settings.ToDictionary(s => s.Type);

        foreach (LastOrchestrationModel lastOrchestration in lastOrchestrations)
        {
            // Entries whose Type has no setting get null here and are skipped.
            var setting = !dictionary.ContainsKey(lastOrchestration.Type) ? null : dictionary[lastOrchestration.Type];
            if (setting != null)
            {
                lastOrchestration.AutoRestartThreshold = setting.AutoRestartThreshold;
                lastOrchestration.WarningThreshold = setting.WarningThreshold;
            }
        }
    }

    /// <summary>
    /// Sets RuntimeSinceLastModified on each entry in place. A null or empty sequence does nothing.
    /// </summary>
    private void SetOrchestrationTimeSinceLastModifiedForAll(IEnumerable<LastOrchestrationModel> lastOrchestrations)
    {
        if (lastOrchestrations == null || !lastOrchestrations.Any())
        {
            return;
        }

        foreach (LastOrchestrationModel lastOrchestration in lastOrchestrations)
        {
            lastOrchestration.RuntimeSinceLastModified = CalculateOrchestrationTimeSinceLastModified(lastOrchestration);
        }
    }
    /// <summary>
    /// Runs one reader lookup and appends a LastOrchestrationModel labelled with type. The
    /// getLastFunc delegate lets every reader share this code.
    /// </summary>
    private static async Task AddOrchestrationAsync(Func<Task<ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationModel>> getLastFunc, string type, List<LastOrchestrationModel> list)
    {
        // ObjectNotFoundException means this kind has no run, so it is left out of the list rather
        // than failing the query. Any other exception propagates to the caller.
        try
        {
            var orchestration = await getLastFunc.Invoke().ConfigureAwait(false);
            // Only these fields come from the reader's model. Type comes from the argument, and
            // the thresholds and elapsed time are filled in later by HandleAsync.
            LastOrchestrationModel lastOrchestration = new()
            {
                Id = orchestration.Id,
                AggregateInfo = orchestration.AggregateInfo,
                Duration = orchestration.Duration,
                Error = orchestration.Error,
                ETag = orchestration.ETag,
                Type = type,
                History = orchestration.History,
                Status = orchestration.Status
            };
            list.Add(lastOrchestration);
        }
        catch (ObjectNotFoundException) { }
    }
}
