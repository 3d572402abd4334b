/*
 * Answers read queries about the extended aggregate. Get-by-id and get-all go straight to the
 * injected reader. Get-last builds a get-all query and hands paging to
 * AggregateReaderIterator.GetFirstAsync. The iterator receives a callback that reads one page for
 * given page parameters, plus the message to use when nothing is found. Which item counts as last
 * depends on the order in which the reader returns items.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries
{
    public class CustomerMetricSyncOrchestrationExtendedQueryHandler : ICustomerMetricSyncOrchestrationExtendedQueryHandler
    {
        private readonly ICustomerMetricSyncOrchestrationExtendedReader customerMetricSyncOrchestrationExtendedReader;

        public CustomerMetricSyncOrchestrationExtendedQueryHandler(ICustomerMetricSyncOrchestrationExtendedReader customerMetricSyncOrchestrationExtendedReader)
        {
            this.customerMetricSyncOrchestrationExtendedReader = customerMetricSyncOrchestrationExtendedReader;
        }

        public async Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetByIdQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            var customerMetricSyncOrchestrationExtendedModel = await customerMetricSyncOrchestrationExtendedReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return customerMetricSyncOrchestrationExtendedModel;
        }

        public async Task<PagedResult<CustomerMetricSyncOrchestrationExtendedModel>> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetAllQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            var customerMetricSyncOrchestrationExtendedModels = await customerMetricSyncOrchestrationExtendedReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return customerMetricSyncOrchestrationExtendedModels;
        }

        /// <summary>
        /// Returns whatever GetFirstAsync yields from the pages it requests through the callback.
        /// </summary>
        public async Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedGetLastQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            // Starts with a MaxItemCount of one, so pages are meant to hold a single item.
            var getAllQuery = new CustomerMetricSyncOrchestrationExtendedGetAllQuery
            {
                PageParameters = new PageParametersModel
                {
                    MaxItemCount = 1
                }
            };

            var customerMetricSyncOrchestrationExtendedModel = await AggregateReaderIterator.GetFirstAsync<CustomerMetricSyncOrchestrationExtendedModel>(async (p) =>
            {
                // The callback reuses one query object and overwrites its page parameters with
                // those the iterator supplies before each read.
                getAllQuery.PageParameters = p;

                var models = await customerMetricSyncOrchestrationExtendedReader.HandleAsync(getAllQuery).ConfigureAwait(false);

                return models;

            }, "Last CustomerMetricSyncOrchestrationExtended not found").ConfigureAwait(false);

            return customerMetricSyncOrchestrationExtendedModel;
        }
    }
}
