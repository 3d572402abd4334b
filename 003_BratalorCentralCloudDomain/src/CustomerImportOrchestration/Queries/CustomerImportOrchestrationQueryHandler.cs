/*
 * Answers customer import orchestration queries. The by-id, get-all and get-last queries pass
 * straight through to the injected reader, and the last-successful query is built on the get-all
 * path. That query walks pages of five items by following the continuation token and returns the
 * first item whose status is Completed, in the order the reader yields them. If the token runs out
 * before any such item turns up, it throws ObjectNotFoundException instead of returning null.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Queries
{
    public class CustomerImportOrchestrationQueryHandler : ICustomerImportOrchestrationQueryHandler
    {
        private readonly ICustomerImportOrchestrationReader customerImportOrchestrationReader;

        public CustomerImportOrchestrationQueryHandler(
            ICustomerImportOrchestrationReader customerImportOrchestrationReader
        )
        {
            this.customerImportOrchestrationReader = customerImportOrchestrationReader;
        }
        public async Task<CustomerImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await customerImportOrchestrationReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<ZettaVision.CloudCore.Domain.PagedResult<CustomerImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await customerImportOrchestrationReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<CustomerImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await customerImportOrchestrationReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
        {
            // A null token asks the reader for the first page, and each later pass carries the
            // token from the previous page.
            string token = null;
            do
            {
                // Calls this class's own get-all overload, so the pages come from the same reader
                // path as ordinary list queries; five items per page keeps each read small when a
                // Completed run is near the front.
                var list = await HandleAsync(
                    new OrchestrationSequentialGetAllQuery
                    {
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        {
                            ContinuationToken = token,
                            MaxItemCount = 5
                        }
                    },
                    cancellationToken
                ).ConfigureAwait(false);

                // A page with null or no items is not treated as the end, and the loop still moves
                // on to the next token.
                if(list.Items != null && list.Items.Any())
                {
                    foreach (var item in list.Items)
                    {
                        if(item.Status == OrchestrationStatusEnum.Completed)
                        {
                            // Returns at the first match, so later pages are never read once a
                            // Completed item is seen.
                            return item;
                        }
                    }
                }

                // A null continuation token is the only way the loop ends without a match.
                token = list.ContinuationToken;
            }
            while (token != null);

            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
