/*
 * Builds a status list with one entry for each orchestration kind that has run at least once.
 * HandleAsync asks sixteen readers, one after another, for their latest run through
 * AddOrchestrationAsync, which copies the shared fields into a LastOrchestrationModel tagged with
 * a fixed Type string. It then sets the time since each run last changed and copies thresholds
 * from the cached settings by matching that Type string. Finally it can filter by
 * PastWarningThreshold and sorts by Type. The list is created inside each call, so calls share
 * only the injected readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.LastOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.LastOrchestration.Models;
using ZettaVision.CloudCore.Domain.LastOrchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.LastOrchestration.Queries
{
    /// <summary>
    /// The last run of each kind of Central orchestration, with how long a running or failed one has gone without
    /// change and the thresholds its settings give.
    /// </summary>
    public class LastOrchestrationQueryHandler : ILastOrchestrationQueryHandler
    {
        /// <summary>
        /// Supplies the per-kind thresholds, keyed by Type; each of the other sixteen readers
        /// serves exactly one orchestration kind.
        /// </summary>
        private readonly ILastOrchestrationSettingsReader lastOrchestrationSettingsReader;
        private readonly IAuth0EmailSyncOrchestrationReader auth0EmailSyncOrchestrationReader;
        private readonly ICacheOrchestrationReader cacheOrchestrationReader;
        private readonly ICustomerImportOrchestrationReader customerImportOrchestrationReader;
        private readonly ICustomerMetricOrchestrationReader customerMetricOrchestrationReader;
        private readonly ICustomerMetricSyncOrchestrationReader customerMetricSyncOrchestrationReader;
        private readonly IInsightsAccountImportOrchestrationReader insightsAccountImportOrchestrationReader;
        private readonly IInvoiceNetSuiteImportOrchestrationReader invoiceNetSuiteImportOrchestrationReader;
        private readonly ILastOrchestrationMonitorOrchestrationReader lastOrchestrationMonitorOrchestrationReader;
        private readonly IPaymentPlanCreatorOrchestrationReader paymentPlanCreatorOrchestrationReader;
        private readonly IPaymentPlanProcessorOrchestrationReader paymentPlanProcessorOrchestrationReader;
        private readonly IReferralBonusOrchestrationReader referralBonusOrchestrationReader;
        private readonly ISalesforcePartnerSyncOrchestrationReader salesforcePartnerSyncOrchestrationReader;
        private readonly IScanCountOrchestrationReader scanCountOrchestrationReader;
        private readonly ISetupOrchestrationReader setupOrchestrationReader;
        private readonly ISubscriptionImportOrchestrationReader subscriptionImportOrchestrationReader;
        private readonly ISubscriptionServiceCreditNetSuiteImportOrchestrationReader subscriptionServiceCreditNetSuiteImportOrchestrationReader;

        /// <summary>
        /// Only stores its arguments. Adding a kind takes a field, a parameter here and one
        /// AddOrchestrationAsync call in HandleAsync, with a Type string that matches the settings.
        /// </summary>
        public LastOrchestrationQueryHandler(
            ILastOrchestrationSettingsReader lastOrchestrationSettingsReader,
            IAuth0EmailSyncOrchestrationReader auth0EmailSyncOrchestrationReader,
            ICacheOrchestrationReader cacheOrchestrationReader,
            ICustomerImportOrchestrationReader customerImportOrchestrationReader,
            ICustomerMetricOrchestrationReader customerMetricOrchestrationReader,
            ICustomerMetricSyncOrchestrationReader customerMetricSyncOrchestrationReader,
            IInsightsAccountImportOrchestrationReader insightsAccountImportOrchestrationReader,
            IInvoiceNetSuiteImportOrchestrationReader invoiceNetSuiteImportOrchestrationReader,
            ILastOrchestrationMonitorOrchestrationReader lastOrchestrationMonitorOrchestrationReader,
            IPaymentPlanCreatorOrchestrationReader paymentPlanCreatorOrchestrationReader,
            IPaymentPlanProcessorOrchestrationReader paymentPlanProcessorOrchestrationReader,
            IReferralBonusOrchestrationReader referralBonusOrchestrationReader,
            ISalesforcePartnerSyncOrchestrationReader salesforcePartnerSyncOrchestrationReader,
            IScanCountOrchestrationReader scanCountOrchestrationReader,
            ISetupOrchestrationReader setupOrchestrationReader,
            ISubscriptionImportOrchestrationReader subscriptionImportOrchestrationReader,
            ISubscriptionServiceCreditNetSuiteImportOrchestrationReader subscriptionServiceCreditNetSuiteImportOrchestrationReader)
        {
            this.lastOrchestrationSettingsReader = lastOrchestrationSettingsReader;
            this.auth0EmailSyncOrchestrationReader = auth0EmailSyncOrchestrationReader;
            this.cacheOrchestrationReader = cacheOrchestrationReader;
            this.customerImportOrchestrationReader = customerImportOrchestrationReader;
            this.customerMetricOrchestrationReader = customerMetricOrchestrationReader;
            this.customerMetricSyncOrchestrationReader = customerMetricSyncOrchestrationReader;
            this.insightsAccountImportOrchestrationReader = insightsAccountImportOrchestrationReader;
            this.invoiceNetSuiteImportOrchestrationReader = invoiceNetSuiteImportOrchestrationReader;
            this.lastOrchestrationMonitorOrchestrationReader = lastOrchestrationMonitorOrchestrationReader;
            this.paymentPlanCreatorOrchestrationReader = paymentPlanCreatorOrchestrationReader;
            this.paymentPlanProcessorOrchestrationReader = paymentPlanProcessorOrchestrationReader;
            this.referralBonusOrchestrationReader = referralBonusOrchestrationReader;
            this.salesforcePartnerSyncOrchestrationReader = salesforcePartnerSyncOrchestrationReader;
            this.scanCountOrchestrationReader = scanCountOrchestrationReader;
            this.setupOrchestrationReader = setupOrchestrationReader;
            this.subscriptionImportOrchestrationReader = subscriptionImportOrchestrationReader;
            this.subscriptionServiceCreditNetSuiteImportOrchestrationReader = subscriptionServiceCreditNetSuiteImportOrchestrationReader;
        }

        /// <summary>
        /// Each reader is awaited in turn rather than in parallel, so the total time is the sum of
        /// the sixteen reads. An exception other than ObjectNotFoundException from any reader ends
        /// the whole query with no result.
        /// </summary>
        public async Task<IEnumerable<LastOrchestrationModel>> HandleAsync(LastOrchestrationGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Can end with fewer than sixteen entries, because kinds that have never run add
            // nothing.
            var lastOrchestrations = new List<LastOrchestrationModel>();
            // The order of these calls does not affect the result, because the list is sorted by
            // Type before it is returned.
            await AddOrchestrationAsync(auth0EmailSyncOrchestrationReader, "Auth0EmailSyncOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(cacheOrchestrationReader, "CacheOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(customerImportOrchestrationReader, "CustomerImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(customerMetricOrchestrationReader, "CustomerMetricOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(customerMetricSyncOrchestrationReader, "CustomerMetricSyncOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(insightsAccountImportOrchestrationReader, "InsightsAccountImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(invoiceNetSuiteImportOrchestrationReader, "InvoiceNetSuiteImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(lastOrchestrationMonitorOrchestrationReader, "LastOrchestrationMonitorOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(paymentPlanCreatorOrchestrationReader, "PaymentPlanCreatorOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(paymentPlanProcessorOrchestrationReader, "PaymentPlanProcessorOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(referralBonusOrchestrationReader, "ReferralBonusOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(salesforcePartnerSyncOrchestrationReader, "SalesforcePartnerSyncOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(scanCountOrchestrationReader, "ScanCountOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(setupOrchestrationReader, "SetupOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(subscriptionImportOrchestrationReader, "SubscriptionImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);
            await AddOrchestrationAsync(subscriptionServiceCreditNetSuiteImportOrchestrationReader, "SubscriptionServiceCreditNetSuiteImportOrchestration", lastOrchestrations, cancellationToken).ConfigureAwait(false);

            // Elapsed time is set before the thresholds are applied, because the filter below reads both. It is
            // measured for a running run and for one that ended on an error (the host records that as Failed).
            foreach (var lastOrchestration in lastOrchestrations)
            {
                // Worked case: a Running run last modified at 10:00 and read at 10:45 gets 45
                // minutes. Any other status, for example a successful finish, gets null. A null
                // here makes PastWarningThreshold false whatever threshold applies. The
                // subtraction is against DateTime.UtcNow, so LastModifiedDate is taken to be UTC.
                lastOrchestration.RuntimeSinceLastModified = lastOrchestration.Status is OrchestrationStatusEnum.Running or OrchestrationStatusEnum.CompletedWithError or OrchestrationStatusEnum.Failed
                    ? DateTime.UtcNow - lastOrchestration.AggregateInfo.LastModifiedDate
                    : null;
            }

            // Comes from a cache, so threshold changes show up only as the cache holds them. A
            // null result is handled on the next line as "no settings".
            var settings = await lastOrchestrationSettingsReader.ReadFromCacheAsync(cancellationToken).ConfigureAwait(false);
            // Null settings become an empty dictionary, so no thresholds are set. ToDictionary
            // throws ArgumentException if two settings share a Type, which fails the whole query.
            var dictionary = (settings ?? Enumerable.Empty<LastOrchestrationSettingModel>()).ToDictionary(s => s.Type);
            foreach (var lastOrchestration in lastOrchestrations)
            {
                // The Type lookup uses the default string comparer, so it is case-sensitive. A
                // kind with no matching setting keeps a null WarningThreshold and
                // AutoRestartThreshold, and so is never past the warning threshold.
                if (dictionary.TryGetValue(lastOrchestration.Type, out var setting))
                {
                    lastOrchestration.WarningThreshold = setting.WarningThreshold;
                    lastOrchestration.AutoRestartThreshold = setting.AutoRestartThreshold;
                }
            }

            // A null PastWarningThreshold means no filtering.
            if (query.PastWarningThreshold != null)
            {
                // True keeps only runs at or over their threshold. False keeps every other run,
                // including ones with no elapsed time or no threshold.
                lastOrchestrations = lastOrchestrations.Where(l => PastWarningThreshold(l) == query.PastWarningThreshold.Value).ToList();
            }

            // Sorting by Type gives a stable order whatever order the readers were called in.
            return lastOrchestrations.OrderBy(l => l.Type).ToList();
        }

        /// <summary>
        /// Both values must be present and the comparison is inclusive. A threshold of 30 minutes
        /// matches an elapsed time of 30 or 45 minutes, but not 29, and a missing value on either
        /// side gives false.
        /// </summary>
        private static bool PastWarningThreshold(LastOrchestrationModel lastOrchestration) =>
            lastOrchestration.RuntimeSinceLastModified != null && lastOrchestration.WarningThreshold != null
            && lastOrchestration.RuntimeSinceLastModified >= lastOrchestration.WarningThreshold;

        /// <summary>
        /// Generic over the reader's model type, so one helper serves every kind. Only the fields
        /// common to OrchestrationModel are copied, and kind-specific data such as a Progress
        /// property is left behind.
        /// </summary>
        private static async Task AddOrchestrationAsync<T>(IOrchestrationSequentialReader<T> reader, string type, List<LastOrchestrationModel> list, CancellationToken cancellationToken)
            where T : OrchestrationModel
        {
            try
            {
                // A new OrchestrationSequentialGetLastQuery is sent with no parameters, so the
                // reader alone decides which run counts as the latest.
                var orchestration = await reader.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
                // Type comes from the caller's string, not from the model. It is the key matched
                // against the settings, so a misspelt string leaves that kind without thresholds.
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
