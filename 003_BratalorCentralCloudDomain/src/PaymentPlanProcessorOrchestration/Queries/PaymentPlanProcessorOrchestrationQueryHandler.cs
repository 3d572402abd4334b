/*
 * Reads processor orchestration runs through the orchestration reader. Lookups by id, paged
 * listings and the last run pass straight to the reader. The last-successful lookup pages through
 * the listing itself and returns the first run with Success status, in the order the reader lists
 * them. If no page holds such a run, it throws ObjectNotFoundException.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Queries
{
    public class PaymentPlanProcessorOrchestrationQueryHandler : IPaymentPlanProcessorOrchestrationQueryHandler
    {
        private readonly IPaymentPlanProcessorOrchestrationReader paymentPlanProcessorOrchestrationReader;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="paymentPlanProcessorOrchestrationReader"></param>
        public PaymentPlanProcessorOrchestrationQueryHandler(IPaymentPlanProcessorOrchestrationReader paymentPlanProcessorOrchestrationReader)
        {
            this.paymentPlanProcessorOrchestrationReader = paymentPlanProcessorOrchestrationReader;
        }

        /// <summary>
        /// Gets PaymentPlanProcessorOrchestrationModel Orchestration Instance by Id
        /// </summary>
        /// <param name="query"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await paymentPlanProcessorOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get All PaymentPlanProcessorOrchestrationModel Orchestration Instances
        /// </summary>
        /// <param name="query"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PagedResult<PaymentPlanProcessorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await paymentPlanProcessorOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets Last PaymentPlanProcessorOrchestrationModel Orchestration Instance
        /// </summary>
        /// <param name="query"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await paymentPlanProcessorOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
        {
            // Small pages let the scan stop early when a successful run comes near the start of
            // the listing. For example, if the third run listed is the first Success, only one
            // page of five is read.
            const Int32 MAX_ITEM_COUNT = 5;
            String continuationToken = null;

            do
            {
                // Goes through this class's own listing overload, which forwards to the reader, so
                // paging follows the reader's continuation tokens.
                PagedResult<PaymentPlanProcessorOrchestrationModel> pagedResult = await HandleAsync(new OrchestrationSequentialGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = MAX_ITEM_COUNT
                    }
                },
                    cancellationToken).ConfigureAwait(false);

                // A page with null or no items is passed over, and paging still continues with
                // that page's token.
                if ( pagedResult.Items != null && pagedResult.Items.Any() )
                {
                    //  Return the first successful orchestration
                    foreach ( PaymentPlanProcessorOrchestrationModel orchestration in pagedResult.Items )
                    {
                        // Runs with any other status are passed over, so an earlier run with
                        // another status does not stop the search.
                        if ( orchestration.Status == OrchestrationStatusEnum.Success )
                        {
                            return orchestration;
                        }
                    }
                }

                //  Go get the next page of orchestration
                continuationToken = pagedResult.ContinuationToken;
            } while ( continuationToken != null );

            // Reached only after the last page, when the reader returns no continuation token and
            // no run had Success status.
            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
