/*
 * Builds a status list of background orchestration kinds. For each of seventeen kinds it asks that
 * kind's sequential reader for the last run and copies the run into a LastOrchestrationModel
 * tagged with a type string; a kind whose reader throws ObjectNotFoundException is dropped.
 * Running entries then get the time elapsed since their last modification. Every entry whose type
 * string appears in the cached settings gets its warning and auto-restart thresholds. An optional
 * filter keeps only the entries on the requested side of the warning threshold, and the result is
 * sorted by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.LastOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.LastOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendationOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleTagCountOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.JalrezaReferralCodeSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestration.Queries
{
    /// <summary>
    /// The last run of each kind of orchestration, with how long a running one has gone without change and the
    /// thresholds its settings give.
    /// </summary>
    public class LastOrchestrationQueryHandler : ILastOrchestrationQueryHandler
    {
        /// <summary>
        /// Settings are matched to entries by the same type strings that HandleAsync passes to
        /// AddOrchestrationAsync; an entry whose string matches no setting keeps null thresholds.
        /// </summary>
        private readonly ILastOrchestrationSettingsReader lastOrchestrationSettingsReader;
        /// <summary>
        /// Each reader field is used by exactly one AddOrchestrationAsync call in HandleAsync, so a
        /// new kind needs four things: a field, a constructor parameter, an assignment and a call
        /// with its type string.
        /// </summary>
        private readonly IAccountCalendarSyncOrchestrationReader accountCalendarSyncOrchestrationReader;
        private readonly IAccountMetricOrchestrationReader accountMetricOrchestrationReader;
        private readonly IAccountSetupOrchestrationReader accountSetupOrchestrationReader;
        private readonly IAngularTranslationExportOrchestrationReader angularTranslationExportOrchestrationReader;
        private readonly IAngularTranslationImportOrchestrationReader angularTranslationImportOrchestrationReader;
        private readonly IAppointmentConfirmationOrchestrationReader appointmentConfirmationOrchestrationReader;
        private readonly IArticleRecommendationOrchestrationReader articleRecommendationOrchestrationReader;
        private readonly IArticleTagCountOrchestrationReader articleTagCountOrchestrationReader;
        private readonly IAuth0EmailSyncOrchestrationReader auth0EmailSyncOrchestrationReader;
        private readonly IDistributorProductImportOrchestrationReader distributorProductImportOrchestrationReader;
        private readonly IDistributorProductSyncOrchestrationReader distributorProductSyncOrchestrationReader;
        private readonly IEnglishTextSyncOrchestrationReader englishTextSyncOrchestrationReader;
        private readonly IJalrezaReferralCodeSyncOrchestrationReader jalrezaReferralCodeSyncOrchestrationReader;
        private readonly ISetupOrchestrationReader setupOrchestrationReader;
        private readonly ITextTranslationExportOrchestrationReader textTranslationExportOrchestrationReader;
        private readonly ITextTranslationImportOrchestrationReader textTranslationImportOrchestrationReader;
        private readonly IVirtualItemImportOrchestrationReader virtualItemImportOrchestrationReader;

        /// <summary>
        /// The dependencies are stored as given. A null reader throws NullReferenceException only
        /// when HandleAsync reaches its call. The catch there takes only ObjectNotFoundException,
        /// so that exception fails the whole query.
        /// </summary>
        public LastOrchestrationQueryHandler(
            ILastOrchestrationSettingsReader lastOrchestrationSettingsReader,
            IAccountCalendarSyncOrchestrationReader accountCalendarSyncOrchestrationReader,
            IAccountMetricOrchestrationReader accountMetricOrchestrationReader,
            IAccountSetupOrchestrationReader accountSetupOrchestrationReader,
            IAngularTranslationExportOrchestrationReader angularTranslationExportOrchestrationReader,
            IAngularTranslationImportOrchestrationReader angularTranslationImportOrchestrationReader,
            IAppointmentConfirmationOrchestrationReader appointmentConfirmationOrchestrationReader,
            IArticleRecommendationOrchestrationReader articleRecommendationOrchestrationReader,
            IArticleTagCountOrchestrationReader articleTagCountOrchestrationReader,
            IAuth0EmailSyncOrchestrationReader auth0EmailSyncOrchestrationReader,
            IDistributorProductImportOrchestrationReader distributorProductImportOrchestrationReader,
            IDistributorProductSyncOrchestrationReader distributorProductSyncOrchestrationReader,
            IEnglishTextSyncOrchestrationReader englishTextSyncOrchestrationReader,
            IJalrezaReferralCodeSyncOrchestrationReader jalrezaReferralCodeSyncOrchestrationReader,
            ISetupOrchestrationReader setupOrchestrationReader,
            ITextTranslationExportOrchestrationReader textTranslationExportOrchestrationReader,
            ITextTranslationImportOrchestrationReader textTranslationImportOrchestrationReader,
            IVirtualItemImportOrchestrationReader virtualItemImportOrchestrationReader)
        {
            this.lastOrchestrationSettingsReader = lastOrchestrationSettingsReader;
            this.accountCalendarSyncOrchestrationReader = accountCalendarSyncOrchestrationReader;
            this.accountMetricOrchestrationReader = accountMetricOrchestrationReader;
            this.accountSetupOrchestrationReader = accountSetupOrchestrationReader;
            this.angularTranslationExportOrchestrationReader = angularTranslationExportOrchestrationReader;
            this.angularTranslationImportOrchestrationReader = angularTranslationImportOrchestrationReader;
            this.appointmentConfirmationOrchestrationReader = appointmentConfirmationOrchestrationReader;
            this.articleRecommendationOrchestrationReader = articleRecommendationOrchestrationReader;
            this.articleTagCountOrchestrationReader = articleTagCountOrchestrationReader;
            this.auth0EmailSyncOrchestrationReader = auth0EmailSyncOrchestrationReader;
            this.distributorProductImportOrchestrationReader = distributorProductImportOrchestrationReader;
            this.distributorProductSyncOrchestrationReader = distributorProductSyncOrchestrationReader;
            this.englishTextSyncOrchestrationReader = englishTextSyncOrchestrationReader;
            this.jalrezaReferralCodeSyncOrchestrationReader = jalrezaReferralCodeSyncOrchestrationReader;
            this.setupOrchestrationReader = setupOrchestrationReader;
            this.textTranslationExportOrchestrationReader = textTranslationExportOrchestrationReader;
            this.textTranslationImportOrchestrationReader = textTranslationImportOrchestrationReader;
            this.virtualItemImportOrchestrationReader = virtualItemImportOrchestrationReader;
        }

        public async Task<IEnumerable<LastOrchestrationModel>> HandleAsync(LastOrchestrationGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // The reads are awaited one after another, so they never overlap and the total time is
            // the sum of all seventeen. The order of these calls does not shape the result,
            // because the list is sorted by Type at the end.
            var lastOrchestrations = new List<LastOrchestrationModel>();
            // The string passed here becomes Type and is the key looked up in the settings
            // dictionary. The match uses the default string comparer, which is ordinal and
            // case-sensitive, so the string must equal a setting's Type exactly.
            await AddOrchestrationAsync(accountCalendarSyncOrchestrationReader, "AccountCalendarSyncOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(accountMetricOrchestrationReader, "AccountMetricOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(accountSetupOrchestrationReader, "AccountSetupOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(angularTranslationExportOrchestrationReader, "AngularTranslationExportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(angularTranslationImportOrchestrationReader, "AngularTranslationImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(appointmentConfirmationOrchestrationReader, "AppointmentConfirmationOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(articleRecommendationOrchestrationReader, "ArticleRecommendationOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(articleTagCountOrchestrationReader, "ArticleTagCountOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(auth0EmailSyncOrchestrationReader, "Auth0EmailSyncOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(distributorProductImportOrchestrationReader, "DistributorProductImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(distributorProductSyncOrchestrationReader, "DistributorProductSyncOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(englishTextSyncOrchestrationReader, "EnglishTextSyncOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(jalrezaReferralCodeSyncOrchestrationReader, "JalrezaReferralCodeSyncOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(setupOrchestrationReader, "SetupOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(textTranslationExportOrchestrationReader, "TextTranslationExportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(textTranslationImportOrchestrationReader, "TextTranslationImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(virtualItemImportOrchestrationReader, "VirtualItemImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);

            // Elapsed time is set before the thresholds are applied, because the filter below reads both.
            foreach (var lastOrchestration in lastOrchestrations)
            {
                // Only Running entries get an elapsed time. For example, a run last modified at
                // 10:00 UTC and read at 10:25 UTC gets 25 minutes. An entry with any other status
                // gets null, so it can never count as past its warning threshold.
                lastOrchestration.RuntimeSinceLastModified = lastOrchestration.Status == OrchestrationStatusEnum.Running
                    ? DateTime.UtcNow - lastOrchestration.AggregateInfo.LastModifiedDate
                    : null;
            }

            var settings = await lastOrchestrationSettingsReader.ReadFromCacheAsync(cancellationToken).ConfigureAwait(false);
            // A null settings result becomes an empty sequence, so every entry keeps null
            // thresholds. ToDictionary throws if two settings share a Type or a Type is null, and
            // that fails the whole query, so each kind needs at most one setting.
            var dictionary = (settings ?? Enumerable.Empty<LastOrchestrationSettingModel>()).ToDictionary(s => s.Type);
            foreach (var lastOrchestration in lastOrchestrations)
            {
                // Kinds with no matching setting keep both thresholds null, which the filter below
                // treats as not past the warning threshold.
                if (dictionary.TryGetValue(lastOrchestration.Type, out var setting))
                {
                    lastOrchestration.WarningThreshold = setting.WarningThreshold;
                    lastOrchestration.AutoRestartThreshold = setting.AutoRestartThreshold;
                }
            }

            // With no PastWarningThreshold value, every entry is returned. With true, only running
            // entries whose elapsed time has reached their threshold are kept. With false, all the
            // others are kept, including non-running entries and entries without a threshold.
            if (query.PastWarningThreshold != null)
            {
                // For example, with a 30-minute warning threshold, a run unchanged for 30 minutes
                // counts as past, because the test is >=, while one unchanged for 29 minutes does
                // not.
                lastOrchestrations = lastOrchestrations.Where(l => PastWarningThreshold(l) == query.PastWarningThreshold.Value).ToList();
            }

            // ToList fixes the sorted order into a concrete list before it is returned, so the
            // caller gets no deferred query over the working list.
            return lastOrchestrations.OrderBy(l => l.Type).ToList();
        }

        /// <summary>
        /// A lifted &gt;= on two TimeSpan? values already gives false when either is null, so the
        /// explicit null checks keep that same outcome but make it plain.
        /// </summary>
        private static bool PastWarningThreshold(LastOrchestrationModel lastOrchestration) =>
            lastOrchestration.RuntimeSinceLastModified != null && lastOrchestration.WarningThreshold != null
            && lastOrchestration.RuntimeSinceLastModified >= lastOrchestration.WarningThreshold;

        /// <summary>
        /// The method is generic over the model type so one method serves every reader; only the
        /// OrchestrationModel members are carried over, so any member a specific model adds is
        /// dropped.
        /// </summary>
        private static async Task AddOrchestrationAsync<T>(IOrchestrationSequentialReader<T> reader, string type, List<LastOrchestrationModel> list, CancellationToken cancellationToken)
            where T : OrchestrationModel
        {
            try
            {
                // Each call sends a new OrchestrationSequentialGetLastQuery. A kind that has never
                // run surfaces as ObjectNotFoundException and is caught below. Any other
                // exception, cancellation included, escapes and fails the whole HandleAsync call.
                var orchestration = await reader.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
                // Type comes from the caller's string, not from the model.
                // RuntimeSinceLastModified and both thresholds stay null here until HandleAsync
                // fills them in.
                list.Add(new LastOrchestrationModel
                {
                    Id = orchestration.Id,
                    AggregateInfo = orchestration.AggregateInfo,
                    Duration = orchestration.Duration,
                    Error = orchestration.Error,
                    ETag = orchestration.ETag,
                    Type = type,
                    History = orchestration.History,
                    Status = orchestration.Status,
                });
            }
            catch (ObjectNotFoundException)
            {
                // A kind that has never run is left out.
            }
        }
    }
}
