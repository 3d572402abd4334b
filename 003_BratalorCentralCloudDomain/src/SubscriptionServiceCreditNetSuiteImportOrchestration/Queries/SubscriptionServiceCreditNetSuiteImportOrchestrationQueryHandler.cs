/*
 * Answers orchestration queries by passing three of them straight to the injected reader, cast to
 * the sequential reader interface, and builds a fourth on top of the get-all query. The
 * last-successful search asks for pages of five, walks each page in the order returned and returns
 * the first orchestration whose status is Completed, following continuation tokens until the
 * reader returns none. If no page holds a completed run, it throws ObjectNotFoundException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Queries
{
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationQueryHandler : ISubscriptionServiceCreditNetSuiteImportOrchestrationQueryHandler, IOrchestrationQueryHandler<Models.SubscriptionServiceCreditNetSuiteImportOrchestrationModel>
    {
        private readonly ISubscriptionServiceCreditNetSuiteImportOrchestrationReader subscriptionServiceCreditNetSuiteImportOrchestrationReader; 
        public SubscriptionServiceCreditNetSuiteImportOrchestrationQueryHandler(ISubscriptionServiceCreditNetSuiteImportOrchestrationReader subscriptionServiceCreditNetSuiteImportOrchestrationReader)
        {
            this.subscriptionServiceCreditNetSuiteImportOrchestrationReader = subscriptionServiceCreditNetSuiteImportOrchestrationReader;
        }	
        public async Task<Models.SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // The cast throws InvalidCastException if the injected reader does not also implement
            // IOrchestrationSequentialReader for this model; the same cast is used in the next two
            // overloads.
            return await ((IOrchestrationSequentialReader<Models.SubscriptionServiceCreditNetSuiteImportOrchestrationModel>)subscriptionServiceCreditNetSuiteImportOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }	
        public async Task<PagedResult<Models.SubscriptionServiceCreditNetSuiteImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await ((IOrchestrationSequentialReader<Models.SubscriptionServiceCreditNetSuiteImportOrchestrationModel>)subscriptionServiceCreditNetSuiteImportOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }	
        public async Task<Models.SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await ((IOrchestrationSequentialReader<Models.SubscriptionServiceCreditNetSuiteImportOrchestrationModel>)subscriptionServiceCreditNetSuiteImportOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        public async Task<Models.SubscriptionServiceCreditNetSuiteImportOrchestrationModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
        {
            // Null requests the first page; each later pass uses the token from the previous page.
            string continuationToken =  null;

            do
            {
                // Goes through the get-all overload above, so paging is left to the reader.
                // Example: if the first completed run is the twelfth item, pages of five take
                // three requests and return on the second item of the third page.
                var postResult = await HandleAsync(new OrchestrationSequentialGetAllQuery()
                {
                    PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 5
                    }
                }, cancellationToken).ConfigureAwait(false);

                // A page may be null or empty and still carry a continuation token, so the loop
                // moves on instead of stopping.
                if(postResult.Items != null && postResult.Items.Any())
                {
                    foreach(var orch in postResult.Items)
                    {
                        // Returns the first Completed orchestration in reader order; whether that
                        // is the newest depends on how the reader sorts.
                        if(orch.Status == OrchestrationStatusEnum.Completed)
                        {
                            return orch;
                        }
                    }
                }
                // A null token means there are no more pages and ends the loop.
                continuationToken = postResult.ContinuationToken;
            } while (continuationToken != null);
            // Reached only after every page was read without a Completed status, including when
            // the reader returns no items at all.
            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
