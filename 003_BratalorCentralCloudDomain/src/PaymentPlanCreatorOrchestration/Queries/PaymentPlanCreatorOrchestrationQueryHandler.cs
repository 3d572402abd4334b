/*
 * Answers orchestration queries by passing the get-by-id, get-all and get-last queries straight to
 * the injected reader, and builds a get-last-successful lookup on top of the get-all path. That
 * lookup pages through runs five at a time and feeds each response's continuation token into the
 * next request. It returns the first run whose status is Completed. If the last page, the one with
 * no continuation token, is reached without a match, it throws ObjectNotFoundException.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Queries
{
    public class PaymentPlanCreatorOrchestrationQueryHandler : IPaymentPlanCreatorOrchestrationQueryHandler
    {
        private readonly IPaymentPlanCreatorOrchestrationReader paymentPlanCreatorOrchestrationReader;

        public PaymentPlanCreatorOrchestrationQueryHandler(IPaymentPlanCreatorOrchestrationReader paymentPlanCreatorOrchestrationReader)
        {
            this.paymentPlanCreatorOrchestrationReader = paymentPlanCreatorOrchestrationReader;
        }

        public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await paymentPlanCreatorOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<PaymentPlanCreatorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await paymentPlanCreatorOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await paymentPlanCreatorOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the first Completed run in the order that the reader's get-all yields pages and
        /// items, so which run counts as last depends on that ordering.
        /// </summary>
        public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(PaymentPlanCreatorOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
        {
            // do the read
            string continuationToken = null;
            while (true)
            {
                // Example: with runs Error, Running, Error, Error, Error, Completed, page one
                // holds five items and none matches, its token is sent back, and page two returns
                // the sixth run.
                var result = await HandleAsync(new OrchestrationSequentialGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 5
                    }
                }, cancellationToken).ConfigureAwait(false);
                // Null or empty Items do not end the search, so a page with no items but with a
                // token still moves on to the next page.
                if (result.Items != null && result.Items.Any())
                {
                    foreach (var run in result.Items)
                    {
                        if (run.Status == ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationStatusEnum.Completed)
                        {
                            return run;
                        }
                    }
                }

                // Only a null token stops paging; any non-null token, even an empty one, triggers
                // another request.
                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            // Reached only after every page has been scanned without finding a Completed run.
            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
