/*
 * Answers customer metric queries through a reader. Single lookups and paged lists go straight to
 * the reader. An unpaged list is gathered by AggregateReaderIterator, which calls back into the
 * reader batch by batch and returns all the items together.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Queries
{
    public class CustomerMetricQueryHandler : ICustomerMetricQueryHandler
    {
        private readonly ICustomerMetricReader customerMetricReader;

        public CustomerMetricQueryHandler(ICustomerMetricReader customerMetricReader)
        {
            this.customerMetricReader = customerMetricReader;
        }

        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await customerMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<CustomerMetricModel>> HandleAsync(CustomerMetricGetAllQuery query, CancellationToken cancellationToken = default)
        {
            PagedResult<CustomerMetricModel> result;

            // With Paged true, the reader's own result, including its continuation token, is
            // returned as is.
            if (query.Paged)
            {
                result = await customerMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var items = await AggregateReaderIterator.GetAllWithIdsAsync
                (
                    async (p, ids) =>
                    {
                        // The callback writes each batch's ids and page parameters into the
                        // caller's query object, so after the loop those properties hold whatever
                        // the last call set.
                        query.Ids = ids;
                        query.PageParameters = p;
                        return await customerMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    },
                    query.Ids,
                    1000,
                    400
                ).ConfigureAwait(false);

                // All collected items come back in one result with no continuation token.
                result = new PagedResult<CustomerMetricModel>()
                {
                    ContinuationToken = null,
                    Items = items
                };
            }

            return result;
        }
    }
}
