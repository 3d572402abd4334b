using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries;
using Bratalor.Lucid.WebClient.Domain.AccountMetric;
using Bratalor.SessionCounter.Domain.Common;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands;

/// <summary>
/// Copies each customer's scan metrics into its customer metric: Pro and Compass from the session counter's monthly
/// account scan counts (the totals as of each month, so a month counted twice changes nothing), Lucid from the Lucid
/// account metrics. An account that no customer names counts as skipped.
/// </summary>
public class CustomerMetricOrchestrationCommandHandler : ICustomerMetricOrchestrationCommandHandler
{
    /// <summary>
    /// Start month for a run with no lower bound. Months before it are never queried.
    /// </summary>
    private static readonly DateTime FirstMonth = new DateTime(2008, 1, 1);

    private readonly ICustomerMetricOrchestrationRepository repository;
    private readonly ICustomerMetricOrchestrationQueryHandler queryHandler;
    private readonly ICustomerMetricCommandHandler customerMetricCommandHandler;
    private readonly ICustomerMetricQueryHandler customerMetricQueryHandler;
    private readonly ICustomerQueryHandler customerQueryHandler;
    private readonly IMonthlyAccountScanCountQueryHandler monthlyAccountScanCountQueryHandler;
    private readonly IAccountMetricWebClient lucidAccountMetricWebClient;

    public CustomerMetricOrchestrationCommandHandler(ICustomerMetricOrchestrationRepository repository, ICustomerMetricOrchestrationQueryHandler queryHandler,
        ICustomerMetricCommandHandler customerMetricCommandHandler, ICustomerMetricQueryHandler customerMetricQueryHandler, ICustomerQueryHandler customerQueryHandler,
        IMonthlyAccountScanCountQueryHandler monthlyAccountScanCountQueryHandler, IAccountMetricWebClient lucidAccountMetricWebClient)
    {
        this.repository = repository;
        this.queryHandler = queryHandler;
        this.customerMetricCommandHandler = customerMetricCommandHandler;
        this.customerMetricQueryHandler = customerMetricQueryHandler;
        this.customerQueryHandler = customerQueryHandler;
        this.monthlyAccountScanCountQueryHandler = monthlyAccountScanCountQueryHandler;
        this.lucidAccountMetricWebClient = lucidAccountMetricWebClient;
    }

    /// <summary>
    /// Runs up to the last completed month and up to now. A full run has no lower bounds; an incremental run starts
    /// where the last successful one ended (its last month again, its upper bound for Lucid).
    /// </summary>
    public async Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationCommand<OrchestrationCreateRequest<CustomerMetricOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
    {
        var today = DateTime.UtcNow.Date;
        // LastMonth is the first day of the month before today, so the current, unfinished month
        // is never counted. On the 15th of a month it is the 1st of the previous month.
        // CheckBefore keeps the time of day as the Lucid upper bound.
        var input = new CustomerMetricOrchestrationInputModel { LastMonth = new DateTime(today.Year, today.Month, 1).AddMonths(-1), CheckBefore = DateTime.UtcNow };
        // A missing request or input counts as incremental; only an explicit true runs in full.
        if (command.Request?.Input?.Full != true)
        {
            try
            {
                var last = await queryHandler.HandleAsync(new CustomerMetricOrchestrationGetLastSuccessfulQuery(), cancellationToken).ConfigureAwait(false);
                // The last completed month is checked again because the bound is inclusive. That
                // is harmless because each month carries totals and Add never moves a date back.
                // Without progress, the run falls back to the previous run's LastMonth.
                input.ProMonthCheckOnOrAfter = last.Progress?.ProMonthCompleted ?? last.Input?.LastMonth;
                input.CompassMonthCheckOnOrAfter = last.Progress?.CompassMonthCompleted ?? last.Input?.LastMonth;
                // The previous run's upper bound becomes this run's lower bound, so nothing
                // modified in between is missed. Accounts on both sides are copied twice, with the
                // same totals.
                input.LucidCheckOnOrAfter = last.Input?.CheckBefore;
            }
            catch (ObjectNotFoundException)
            {
                // No successful run yet: everything is checked.
            }
        }

        return await repository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
    }

    public Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default) =>
        repository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken);

    /// <summary>
    /// Counts the months from MonthCheckOnOrAfter to LastMonth of the system named, or of Pro then Compass when none is;
    /// the result counts the customers updated and the accounts skipped, each once however many months it has.
    /// </summary>
    public async Task<CustomerMetricOrchestrationProcessProOrCompassResultModel> HandleAsync(CustomerMetricOrchestrationCommand<CustomerMetricOrchestrationProcessProOrCompassRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request ?? throw new ArgumentNullException(nameof(command.Request));
        var result = new CustomerMetricOrchestrationProcessProOrCompassResultModel { System = request.System };
        // Sets count each customer or account once over all months. Ids are prefixed with the
        // system, so one id seen under both Pro and Compass counts twice.
        var (updated, skipped) = (new HashSet<string>(), new HashSet<string>());
        foreach (var system in request.System == null ? new[] { ProgramTypes.Pro, ProgramTypes.Compass } : new[] { request.System })
        {
            // Only a named system can fail this check. It throws before that system's first query.
            if (system != ProgramTypes.Pro && system != ProgramTypes.Compass)
            {
                throw new ArgumentException($"{system} is not a system with scan counts.", nameof(request.System));
            }

            // A bound inside a month is moved back to that month's 1st. A start after LastMonth
            // runs no month and leaves Month unset.
            var start = request.MonthCheckOnOrAfter ?? FirstMonth;
            for (var month = new DateTime(start.Year, start.Month, 1); month <= request.LastMonth; month = month.AddMonths(1))
            {
                // All pages of the month are gathered first, so the customers are looked up with
                // one id list per month.
                var counts = new List<MonthlyAccountScanCountModel>();
                string continuationToken = null;
                do
                {
                    var page = await monthlyAccountScanCountQueryHandler.HandleAsync(new MonthlyAccountScanCountGetAllQuery
                    {
                        ProgramId = system,
                        MonthId = month.GetMonthNumberSince2008().ToString(),
                        PageParameters = new PageParametersModel { ContinuationToken = continuationToken },
                    }).ConfigureAwait(false);
                    // A page with no items counts as empty.
                    counts.AddRange(page.Items ?? Enumerable.Empty<MonthlyAccountScanCountModel>());
                    continuationToken = page.ContinuationToken;
                }
                while (continuationToken != null);

                var customers = await CustomerIdsAsync(system, counts.Select(c => c.Id).ToList(), cancellationToken).ConfigureAwait(false);
                foreach (var count in counts)
                {
                    // An account no customer names is skipped and stored nowhere.
                    if (!customers.TryGetValue(count.Id, out var customerId))
                    {
                        skipped.Add(system + count.Id);
                        continue;
                    }

                    // The metric is read again for every account, so a save made earlier in this
                    // run is seen. With no stored metric the values start empty and the metric is
                    // added.
                    var metric = await GetMetricAsync(customerId, cancellationToken).ConfigureAwait(false);
                    if (system == ProgramTypes.Pro)
                    {
                        // Only the Pro metrics are sent; the stored model is changed in place.
                        var pro = metric?.ProMetrics ?? new CustomerMetricProMetricsModel();
                        pro.Balance = Add(pro.Balance, month, count.BalanceScanCount, count.TotalBalanceScanCount);
                        pro.Compass5 = Add(pro.Compass5, month, count.CompassScanCount, count.TotalCompassScanCount);
                        pro.Select = Add(pro.Select, month, count.SelectScanCount, count.TotalSelectScanCount);
                        pro.Elite = Add(pro.Elite, month, count.EliteScanCount, count.TotalEliteScanCount);
                        pro.Evox = Add(pro.Evox, month, count.EvoxScanCount, count.TotalEvoxScanCount);
                        // Pro counts are per scan product. Compass5 takes the Compass counts of
                        // the Pro row.
                        await SaveAsync(customerId, metric, new CustomerMetricAddRequest { ProMetrics = pro }, id => customerMetricCommandHandler.HandleAsync(new CustomerMetricCommand<CustomerMetricChangeProMetricsRequest>(id, new CustomerMetricChangeProMetricsRequest { ProMetrics = pro }, null), cancellationToken), cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        var compass2 = Add(metric?.Compass2Metrics, month, count.ScanCount, count.TotalScanCount);
                        await SaveAsync(customerId, metric, new CustomerMetricAddRequest { Compass2Metrics = compass2 }, id => customerMetricCommandHandler.HandleAsync(new CustomerMetricCommand<CustomerMetricChangeCompass2MetricsRequest>(id, new CustomerMetricChangeCompass2MetricsRequest { Compass2Metrics = compass2 }, null), cancellationToken), cancellationToken).ConfigureAwait(false);
                    }

                    updated.Add(system + customerId);
                }

                // Month ends as the last month processed, that of Compass when both systems run.
                result.Month = month;
            }
        }

        (result.Updated, result.Skipped) = (updated.Count, skipped.Count);
        return result;
    }

    /// <summary>Copies the total metrics of each Lucid account changed on or after CheckOnOrAfter to its customer.</summary>
    public async Task<CustomerMetricOrchestrationProcessLucidResultModel> HandleAsync(CustomerMetricOrchestrationCommand<CustomerMetricOrchestrationProcessLucidRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request ?? throw new ArgumentNullException(nameof(command.Request));
        var result = new CustomerMetricOrchestrationProcessLucidResultModel();
        // A given continuation token resumes the listing part way through.
        var continuationToken = request.ContinuationToken;
        do
        {
            var page = await lucidAccountMetricWebClient.HandleAsync(new AccountMetricGetAllQuery
            {
                ModifiedOnOrAfter = request.CheckOnOrAfter,
                PageParameters = new PageParametersModel { MaxItemCount = 100, ContinuationToken = continuationToken },
            }, cancellationToken).ConfigureAwait(false);
            var accountMetrics = (page.Items ?? Enumerable.Empty<Bratalor.Lucid.Cloud.Domain.AccountMetric.Models.AccountMetricModel>()).ToList();
            // Lucid accounts are matched through the customers' link account ids.
            var customers = await CustomerIdsAsync(null, accountMetrics.Select(a => a.Id).ToList(), cancellationToken).ConfigureAwait(false);
            foreach (var accountMetric in accountMetrics)
            {
                if (!customers.TryGetValue(accountMetric.Id, out var customerId))
                {
                    // Counted per item, not per distinct account, unlike the Pro and Compass
                    // counts.
                    result.Skipped++;
                    continue;
                }

                var metric = await GetMetricAsync(customerId, cancellationToken).ConfigureAwait(false);
                // The Lucid metrics are replaced as a whole with the account's totals. Missing
                // totals give a count of zero and no dates.
                var lucid = new CustomerMetricSoftwareProductMetricsModel
                {
                    FirstScanDate = accountMetric.TotalMetrics?.FirstScanDate,
                    LastScanDate = accountMetric.TotalMetrics?.LastScanDate,
                    ScanCount = accountMetric.TotalMetrics?.ScanCount ?? 0,
                };
                await SaveAsync(customerId, metric, new CustomerMetricAddRequest { LucidMetrics = lucid }, id => customerMetricCommandHandler.HandleAsync(new CustomerMetricCommand<CustomerMetricChangeLucidMetricsRequest>(id, new CustomerMetricChangeLucidMetricsRequest { LucidMetrics = lucid }, null), cancellationToken), cancellationToken).ConfigureAwait(false);
                // Counts accounts, so a customer with two accounts counts twice.
                result.Updated++;
            }

            continuationToken = page.ContinuationToken;
        }
        while (continuationToken != null);

        return result;
    }

    /// <summary>
    /// The month's scans move the last scan date on (and set the first one once); the count is the total as of the month,
    /// kept at zero while no month with scans has given the dates (a metric with a count has both dates).
    /// </summary>
    private static CustomerMetricSoftwareProductMetricsModel Add(CustomerMetricSoftwareProductMetricsModel metrics, DateTime month, int scanCount, int totalScanCount)
    {
        metrics ??= new CustomerMetricSoftwareProductMetricsModel();
        // A month without scans moves neither date.
        if (scanCount > 0)
        {
            metrics.FirstScanDate ??= month;
            // A month checked again that is earlier than the stored last scan leaves it unchanged;
            // a null last scan date takes the month.
            metrics.LastScanDate = metrics.LastScanDate > month ? metrics.LastScanDate : month;
        }

        // The total is taken only once a first scan date exists. Example: a month with 0 scans and
        // total 5 on an empty metric gives count 0. A later month with 3 scans and total 8 gives
        // count 8 and that month as both dates.
        metrics.ScanCount = metrics.FirstScanDate == null ? 0 : totalScanCount;
        return metrics;
    }

    /// <summary>The customer ids of the given Pro clinics, Compass accounts or (system null) Lucid accounts, by account id.</summary>
    private async Task<Dictionary<string, string>> CustomerIdsAsync(string system, List<string> accountIds, CancellationToken cancellationToken)
    {
        var customers = new Dictionary<string, string>();
        // No customer query is made for an empty id list.
        if (accountIds.Count == 0)
        {
            return customers;
        }

        string continuationToken = null;
        do
        {
            var query = new CachedCustomerWithMetadataGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = continuationToken } };
            if (system == ProgramTypes.Pro) query.ProClinicIds = accountIds;
            else if (system == ProgramTypes.Compass) query.CompassAccountIds = accountIds;
            else query.LinkAccountIds = accountIds;
            var page = await customerQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            foreach (var customer in page.Items ?? Enumerable.Empty<CachedCustomerWithMetadataModel>())
            {
                var metadata = customer.Model?.Metadata;
                // The id is read from the same metadata field that was filtered on; customers
                // without it are ignored.
                var accountId = system == ProgramTypes.Pro ? metadata?.ProClinicId : system == ProgramTypes.Compass ? metadata?.CompassAccountId : metadata?.LinkAccountId;
                if (accountId != null)
                {
                    // When two customers name the same account, the one listed later wins.
                    customers[accountId] = customer.Id;
                }
            }

            continuationToken = page.ContinuationToken;
        }
        while (continuationToken != null);

        return customers;
    }

    private async Task<CustomerMetricModel> GetMetricAsync(string customerId, CancellationToken cancellationToken)
    {
        try
        {
            return await customerMetricQueryHandler.HandleAsync(new CustomerMetricGetByIdQuery { Id = customerId }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            // Null makes SaveAsync add the metric instead of changing it.
            return null;
        }
    }

    /// <summary>Adds the customer's metric with the one product's values, or changes that product's values of the stored one.</summary>
    private Task<CustomerMetricModel> SaveAsync(string customerId, CustomerMetricModel metric, CustomerMetricAddRequest add, Func<CustomerMetricIdentifier, Task<CustomerMetricModel>> change, CancellationToken cancellationToken) =>
        metric == null
            ? customerMetricCommandHandler.HandleAsync(new CustomerMetricCommand<CustomerMetricAddRequest>(new CustomerMetricIdentifier(customerId), add, null), cancellationToken)
            : change(new CustomerMetricIdentifier(customerId));
}
