/*
 * Builds one AccountMonthMetricAddRequest per calendar month from firstMonth to lastMonth
 * inclusive, each holding that month's client and scan counts and a running total. The steps run
 * in a fixed order. First it pre-creates an entry per month, keyed by MonthIdCalculator id. Next
 * it pages all clients to collect child ids and count creations into their month. Then it pages
 * the scans created inside the range. Last it seeds totals from the latest stored month record
 * before firstMonth and chains them forward month by month. Clients and scans whose month id has
 * no entry are not counted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Queries;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric
{
    /// <summary>
    /// Aggregates the monthly client and scan metrics of an account, including hierarchy client inclusion and running totals.
    /// </summary>
    public class MonthMetricAggregator
    {
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IScanQueryHandler scanQueryHandler;
        private readonly IAccountMonthMetricQueryHandler accountMonthMetricQueryHandler;

        public MonthMetricAggregator(IClientQueryHandler clientQueryHandler, IScanQueryHandler scanQueryHandler, IAccountMonthMetricQueryHandler accountMonthMetricQueryHandler)
        {
            this.clientQueryHandler = clientQueryHandler;
            this.scanQueryHandler = scanQueryHandler;
            this.accountMonthMetricQueryHandler = accountMonthMetricQueryHandler;
        }

        /// <summary>
        /// Example: firstMonth Nov and lastMonth Jan of the next year yield three entries, Nov, Dec
        /// and Jan, and months with no activity still get zero-valued metrics. The
        /// cancellationToken reaches only the previous-total query; the client and scan queries are
        /// called without it.
        /// </summary>
        public async Task<IEnumerable<AccountMonthMetricAddRequest>> GetAccountMonthsAsync(string accountId, MonthModel firstMonth, MonthModel lastMonth, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            if (firstMonth > lastMonth)
            {
                return new List<AccountMonthMetricAddRequest>();
            }

            var currentMonth = firstMonth.Clone();

            // Dictionary.Add throws on a duplicate key, so every month in the range must map to a
            // distinct month id.
            var monthAddRequestDictionary = new Dictionary<string, AccountMonthMetricAddRequest>();
            while (currentMonth <= lastMonth)
            {
                monthAddRequestDictionary.Add(MonthIdCalculator.Calculate(currentMonth), new AccountMonthMetricAddRequest()
                {
                    Year = currentMonth.Year,
                    Month = currentMonth.Month,
                    MonthMetrics = new MonthMetricModel(),
                    TotalMetrics = new MonthMetricModel(),
                });

                // Advancing past lastMonth ends the loop, so lastMonth itself is included.
                currentMonth = currentMonth.AddOneMonth();
            }

            // Filled from every client of the account, including clients created outside the
            // range, so scans in range whose client predates firstMonth are still classified.
            var clientChildIdHashSet = new HashSet<string>();

            var clientContinuationToken = default(string);
            do
            {
                // Clients are read without a date filter; only the creation counts are limited to
                // the range, through the dictionary lookup below.
                var clientResult = await clientQueryHandler.HandleAsync(new ClientGetAllQuery()
                {
                    AccountId = accountId,
                    PageParameters = new PageParametersModel() { ContinuationToken = clientContinuationToken, MaxItemCount = 1000 }
                }).ConfigureAwait(false);

                if (clientResult.Items != null && clientResult.Items.Any())
                {
                    foreach (var client in clientResult.Items)
                    {
                        var isChild = !string.IsNullOrEmpty(client.ParentId);
                        // The child id is recorded before the range check, so it is kept even when
                        // the client's creation month is outside the range.
                        if (isChild)
                        {
                            clientChildIdHashSet.Add(client.Id);
                        }
                        var monthId = MonthIdCalculator.Calculate(client.AggregateInfo.CreatedDate);

                        if (monthAddRequestDictionary.ContainsKey(monthId))
                        {
                            var monthMetrics = monthAddRequestDictionary[monthId].MonthMetrics;
                            if (isChild)
                            {
                                monthMetrics.ChildClientCreateCount++;
                            }
                            else
                            {
                                monthMetrics.NonChildClientCreateCount++;
                            }
                            monthMetrics.ClientCreateCount++;
                        }
                    }
                }

                clientContinuationToken = clientResult.ContinuationToken;
            } while (clientContinuationToken != null);

            var scanContinuationToken = default(string);
            do
            {
                // The window starts at firstMonth and ends before the month after lastMonth, so
                // all of lastMonth is covered. For Nov..Jan the upper bound is the start of Feb.
                var scanResult = await scanQueryHandler.HandleAsync(new ScanGetAllQuery()
                {
                    AccountId = accountId,
                    CreatedOnOrAfter = firstMonth.ToDateTime(),
                    CreatedBefore = lastMonth.AddOneMonth().ToDateTime(),
                    PageParameters = new PageParametersModel() { ContinuationToken = scanContinuationToken, MaxItemCount = 1000 }
                }).ConfigureAwait(false);

                if (scanResult.Items != null && scanResult.Items.Any())
                {
                    foreach (var scan in scanResult.Items)
                    {
                        var monthId = MonthIdCalculator.Calculate(scan.AggregateInfo.CreatedDate);

                        // Still guards against any scan whose month id has no entry, so such a
                        // scan is skipped rather than throwing on the indexer.
                        if (monthAddRequestDictionary.ContainsKey(monthId))
                        {
                            var monthMetrics = monthAddRequestDictionary[monthId].MonthMetrics;

                            // First and last scan dates are tracked per month, so each entry's
                            // dates lie within its own month.
                            if (!monthMetrics.FirstScanDate.HasValue || monthMetrics.FirstScanDate.Value > scan.AggregateInfo.CreatedDate)
                            {
                                monthMetrics.FirstScanDate = scan.AggregateInfo.CreatedDate;
                            }
                            if (!monthMetrics.LastScanDate.HasValue || monthMetrics.LastScanDate.Value < scan.AggregateInfo.CreatedDate)
                            {
                                monthMetrics.LastScanDate = scan.AggregateInfo.CreatedDate;
                            }

                            // Same child rule as the all-time aggregator: a stored flag wins, and
                            // otherwise the child id set built above decides.
                            if (scan.IsClientChild.HasValue ? scan.IsClientChild.Value : clientChildIdHashSet.Contains(scan.ClientId))
                            {
                                monthMetrics.ChildScanCount++;
                                if (scan.Remote)
                                {
                                    monthMetrics.ChildRemoteScanCount++;
                                }
                                else
                                {
                                    monthMetrics.ChildLocalScanCount++;
                                }
                            }
                            else
                            {
                                monthMetrics.NonChildScanCount++;
                                if (scan.Remote)
                                {
                                    monthMetrics.NonChildRemoteScanCount++;
                                }
                                else
                                {
                                    monthMetrics.NonChildLocalScanCount++;
                                }
                            }

                            if (scan.Remote)
                            {
                                monthMetrics.RemoteScanCount++;
                            }
                            else
                            {
                                monthMetrics.LocalScanCount++;
                            }
                            monthMetrics.ScanCount++;
                        }
                    }
                }

                scanContinuationToken = scanResult.ContinuationToken;
            } while (scanContinuationToken != null);

            // Restarts the month walk, this time for the running totals.
            currentMonth = firstMonth.Clone();
            MonthMetricModel previousTotalMetrics;
            try
            {
                // Reads the latest stored record before firstMonth, as selected by BeforeMonthId.
                // Its TotalMetrics is the starting point for the chain.
                var previousQuery = new AccountMonthMetricGetLastQuery()
                {
                    AccountId = accountId,
                    BeforeMonthId = MonthIdCalculator.Calculate(firstMonth)
                };
                previousTotalMetrics = (await accountMonthMetricQueryHandler.HandleAsync(previousQuery, cancellationToken).ConfigureAwait(false)).TotalMetrics;
            }
            catch (ObjectNotFoundException)
            {
                previousTotalMetrics = new MonthMetricModel();
            }
            // Each month's total combines its own MonthMetrics with the previous total, and that
            // result feeds the next month. For Nov..Jan, Nov uses the stored total, Dec uses Nov's
            // result and Jan uses Dec's. The walk must therefore run in ascending order.
            while (currentMonth <= lastMonth)
            {
                // The indexer cannot miss, because the first walk over the same months created
                // every key.
                var accountMonthAddRequest = monthAddRequestDictionary[MonthIdCalculator.Calculate(currentMonth)];
                accountMonthAddRequest.TotalMetrics = MonthMetricModel.Add(accountMonthAddRequest.MonthMetrics, previousTotalMetrics);

                previousTotalMetrics = accountMonthAddRequest.TotalMetrics;
                currentMonth = currentMonth.AddOneMonth();
            }

            // Sorted by month id rather than relying on dictionary enumeration order.
            return monthAddRequestDictionary.Values.OrderBy(m => MonthIdCalculator.Calculate(m.Year, m.Month)).ToList();
        }
    }
}
