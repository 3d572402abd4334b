/*
 * Answers read queries about customer metric orchestration runs. The get-by-id, get-all and
 * get-last queries pass straight through to the injected reader and return its result unchanged.
 * The last-successful query is built on this class's own get-all overload. It pages through runs
 * five at a time, follows continuation tokens, and returns the first run whose status is
 * Completed. When the pages run out without one, it throws ObjectNotFoundException. Which
 * Completed run comes first depends on the order in which the reader returns runs.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Queries
{
    public class CustomerMetricOrchestrationQueryHandler : ICustomerMetricOrchestrationQueryHandler
    {
        /// <summary>
        /// Single data source for every overload; this class keeps no other state.
        /// </summary>
        private readonly ICustomerMetricOrchestrationReader customerMetricOrchestrationReader;

        public CustomerMetricOrchestrationQueryHandler(ICustomerMetricOrchestrationReader customerMetricOrchestrationReader)
        {
            this.customerMetricOrchestrationReader = customerMetricOrchestrationReader;
        }

        public async Task<CustomerMetricOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            var customerMetricOrchestrationModel = await customerMetricOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return customerMetricOrchestrationModel;
        }

        public async Task<PagedResult<CustomerMetricOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            var customerMetricOrchestrationModels = await customerMetricOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return customerMetricOrchestrationModels;
        }

        public async Task<CustomerMetricOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            var customerMetricOrchestrationModel = await customerMetricOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return customerMetricOrchestrationModel;
        }

        /// <summary>
        /// Scans in the reader's order and stops at the first match. Example: the first page holds
        /// runs with statuses Failed, Running, Completed, Completed. The third run is returned, and
        /// no further page is fetched.
        /// </summary>
        public async Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            string continuationToken = null;

            while (true)
            {
                // On the first pass the token is null, which requests the first page; later passes
                // request the page after the previous one. Each page holds at most five runs.
                var models = await HandleAsync(new OrchestrationSequentialGetAllQuery
                {
                    PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 5 }
                }, cancellationToken).ConfigureAwait(false);

                // Skips a page whose Items is null or empty without failing. If that page still
                // carries a token, the loop goes on to fetch the next page.
                if(models.Items != null && models.Items.Any())
                {
                    foreach (var model in models.Items)
                    {
                        if (model.Status == OrchestrationStatusEnum.Completed)
                        {
                            return model;
                        }
                    }
                }

                // A null token marks the last page and ends the search. Any other value becomes
                // the starting point of the next fetch.
                if (models.ContinuationToken == null)
                {
                    break;
                }
                else
                {
                    continuationToken = models.ContinuationToken;
                }
            }

            // Also reached when the reader has no runs at all.
            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
