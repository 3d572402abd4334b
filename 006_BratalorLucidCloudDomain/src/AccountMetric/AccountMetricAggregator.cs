/*
 * Computes an account's all-time client and scan counts into one MonthMetricModel. It first pages
 * through every client of the account, then every scan, asking for up to 1000 items per page and
 * looping until the returned continuation token is null. The client pass must run first because it
 * fills a set of child client ids. The scan pass falls back on that set when a scan carries no
 * IsClientChild value. First and last scan dates are the minimum and maximum creation dates seen
 * across all pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Queries;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric
{
    /// <summary>
    /// Aggregates the client and scan metrics of an account, including hierarchy client inclusion.
    /// </summary>
    public class AccountMetricAggregator
    {
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IScanQueryHandler scanQueryHandler;

        public AccountMetricAggregator(IClientQueryHandler clientQueryHandler, IScanQueryHandler scanQueryHandler)
        {
            this.clientQueryHandler = clientQueryHandler;
            this.scanQueryHandler = scanQueryHandler;
        }

        /// <summary>
        /// No date filter is applied to either query. If the account has no scans, FirstScanDate
        /// and LastScanDate stay without value and every scan count stays zero. The
        /// cancellation-free queries are awaited one page at a time, so the whole account is read
        /// before the model is returned.
        /// </summary>
        public async Task<MonthMetricModel> GetAccountTotalMetricsAsync(string accountId)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            var result = new MonthMetricModel();
            // Ids of clients with a non-empty ParentId, written by the client loop and read by the
            // scan loop.
            var clientChildIdHashSet = new HashSet<string>();

            // A null token requests the first page, and do-while guarantees at least one request
            // even for an empty account.
            var clientContinuationToken = default(string);
            do
            {
                var clientResult = await this.clientQueryHandler.HandleAsync(new ClientGetAllQuery()
                {
                    AccountId = accountId,
                    PageParameters = new PageParametersModel() { ContinuationToken = clientContinuationToken, MaxItemCount = 1000 }
                }).ConfigureAwait(false);

                // A null or empty page adds nothing, but its continuation token is still read, so
                // paging carries on past it.
                if (clientResult.Items != null && clientResult.Items.Any())
                {
                    foreach (var client in clientResult.Items)
                    {
                        // Null and empty ParentId both count as non-child. ClientCreateCount
                        // therefore always equals ChildClientCreateCount plus
                        // NonChildClientCreateCount.
                        if(!string.IsNullOrEmpty(client.ParentId))
                        {
                            clientChildIdHashSet.Add(client.Id);
                            result.ChildClientCreateCount++;
                        }
                        else
                        {
                            result.NonChildClientCreateCount++;
                        }
                        result.ClientCreateCount++;
                    }
                }

                clientContinuationToken = clientResult.ContinuationToken;
            } while (clientContinuationToken != null);

            var scanContinuationToken = default(string);
            do
            {
                var scanResult = await this.scanQueryHandler.HandleAsync(new ScanGetAllQuery()
                {
                    AccountId = accountId,
                    PageParameters = new PageParametersModel() { ContinuationToken = scanContinuationToken, MaxItemCount = 1000 }
                }).ConfigureAwait(false);

                if (scanResult.Items != null && scanResult.Items.Any())
                {
                    foreach (var scan in scanResult.Items)
                    {
                        // Example: scans created on days 5, 2 and 9 in that order give
                        // FirstScanDate day 2 and LastScanDate day 9, whatever order the pages
                        // arrive in.
                        if (!result.FirstScanDate.HasValue || result.FirstScanDate.Value > scan.AggregateInfo.CreatedDate)
                        {
                            result.FirstScanDate = scan.AggregateInfo.CreatedDate;
                        }
                        if (!result.LastScanDate.HasValue || result.LastScanDate.Value < scan.AggregateInfo.CreatedDate)
                        {
                            result.LastScanDate = scan.AggregateInfo.CreatedDate;
                        }

                        // A stored IsClientChild flag wins even when it disagrees with the set.
                        // Only a null flag triggers the set lookup, so a null-flag scan whose
                        // client id is not in the set counts as non-child.
                        if (scan.IsClientChild.HasValue ? scan.IsClientChild.Value : clientChildIdHashSet.Contains(scan.ClientId))
                        {
                            result.ChildScanCount++;
                            if (scan.Remote)
                            {
                                result.ChildRemoteScanCount++;
                            }
                            else
                            {
                                result.ChildLocalScanCount++;
                            }
                        }
                        else
                        {
                            result.NonChildScanCount++;
                            if (scan.Remote)
                            {
                                result.NonChildRemoteScanCount++;
                            }
                            else
                            {
                                result.NonChildLocalScanCount++;
                            }
                        }

                        // The remote/local split is independent of the child split. Each scan adds
                        // to one child bucket, one remote bucket and ScanCount, so ScanCount
                        // equals both ChildScanCount plus NonChildScanCount and RemoteScanCount
                        // plus LocalScanCount.
                        if (scan.Remote)
                        {
                            result.RemoteScanCount++;
                        }
                        else
                        {
                            result.LocalScanCount++;
                        }
                        result.ScanCount++;
                    }
                }

                scanContinuationToken = scanResult.ContinuationToken;
            } while (scanContinuationToken != null);

            return result;
        }
    }
}
