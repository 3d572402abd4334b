/*
 * Runs the payment plan processor orchestration. Create, rewind and terminate pass through to the
 * orchestration repository, while the process command does the real work in two paged passes over
 * payment plans. The first pass fetches plans flagged CanProcess and either skips each plan or
 * sends it a process command, tallying skipped, completed and errored plans in a result model. The
 * second pass then sends an update of the calculated metadata status to every plan it fetches.
 * That pass covers either all plans or the processable ones, depending on the input flag, and only
 * the first pass changes the counts.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Queries;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Queries;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanProcessorOrchestration.Commands
{
    public class PaymentPlanProcessorOrchestrationCommandHandler : IPaymentPlanProcessorOrchestrationCommandHandler
    {
        private readonly IPaymentPlanProcessorOrchestrationRepository paymentPlanProcessorOrchestrationRepository;
        private readonly IPaymentPlanProcessorOrchestrationQueryHandler paymentPlanProcessorOrchestrationQueryHandler;
        private readonly IPaymentPlanQueryHandler paymentPlanQueryHandler;
        private readonly IPaymentPlanCommandHandler paymentPlanCommandHandler;

        public PaymentPlanProcessorOrchestrationCommandHandler(IPaymentPlanProcessorOrchestrationRepository paymentPlanProcessorOrchestrationRepository, IPaymentPlanProcessorOrchestrationQueryHandler paymentPlanProcessorOrchestrationQueryHandler, IPaymentPlanQueryHandler paymentPlanQueryHandler, IPaymentPlanCommandHandler paymentPlanCommandHandler)
        {
            this.paymentPlanProcessorOrchestrationRepository = paymentPlanProcessorOrchestrationRepository;
            this.paymentPlanProcessorOrchestrationQueryHandler = paymentPlanProcessorOrchestrationQueryHandler;
            this.paymentPlanQueryHandler = paymentPlanQueryHandler;
            this.paymentPlanCommandHandler = paymentPlanCommandHandler;
        }

        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            // Creates a run with a null input. ProcessAsync can cope with that, because it reads
            // the flag through ?. and a null input counts as false.
            var orchestration = await paymentPlanProcessorOrchestrationRepository.CreateAsync(null, cancellationToken).ConfigureAwait(false);
            return orchestration;
        }

        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            // Rewind and terminate both forward the run's identifier and the caller's reason
            // unchanged, and return the repository's updated model.
            var orchestration = await paymentPlanProcessorOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
            return orchestration;
        }

        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            var orchestration = await paymentPlanProcessorOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
            return orchestration;
        }

        public async Task<PaymentPlanProcessorOrchestrationModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<OrchestrationCreateRequest<PaymentPlanProcessorOrchestrationInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A create request must carry an input. Here nameof yields just "Input" as the
            // parameter name in the exception.
            if ( command.Request.Input == null )
            {
                throw new ArgumentNullException(nameof(command.Request.Input));
            }
            var orchestration = await paymentPlanProcessorOrchestrationRepository.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
            return orchestration;
        }

        public async Task<PaymentPlanProcessorOrchestrationProcessResultModel> HandleAsync(PaymentPlanProcessorOrchestrationCommand<PaymentPlanProcessorOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            // A new result per call, so the counts start at zero for every run. ProcessAsync fills
            // it in place.
            var processResult = new PaymentPlanProcessorOrchestrationProcessResultModel();

            PaymentPlanProcessorOrchestrationInputModel input = command.Request.Input;

            await ProcessAsync(input, processResult, cancellationToken).ConfigureAwait(false);

            return processResult;
        }

        private async Task ProcessAsync(PaymentPlanProcessorOrchestrationInputModel input, PaymentPlanProcessorOrchestrationProcessResultModel processResult, CancellationToken cancellationToken = default)
        {
            // The upper bound on plans per page in both passes. A page may hold fewer, and paging
            // ends only when no continuation token comes back.
            const Int32 MAX_ITEM_COUNT = 200;
            // Shared by both passes: null asks for the first page.
            String continuationToken = null;

            // Taken once, so every plan on every page of the first pass is judged against the same
            // instant, even if the run lasts a long time.
            var utcDateTimeNow = DateTime.UtcNow;

            do
            {
                var result = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetAllQuery
                {
                    CanProcess = true,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = MAX_ITEM_COUNT
                    }
                }, cancellationToken).ConfigureAwait(false);

                if ( result != null && result.Items.Any() )
                {
                    foreach ( var paymentPlan in result.Items )
                    {
                        //  Future NextBillingDate, there's no need to process now
                        if ( paymentPlan.NextBillingDate > utcDateTimeNow )
                        {
                            // Reached only when the billing date is strictly after the run's
                            // instant. A null NextBillingDate compares false, so that plan goes on
                            // to the PastDue check instead of counting here.
                            processResult.SkippedCount++;
                        }
                        //  Had a PastDue status, and last failed charge is within the last 24 hours
                        else if ( paymentPlan.Status == Domain.PaymentPlan.Models.PaymentPlanStatusEnum.PastDue && paymentPlan.LastFailedChargeDate > utcDateTimeNow.AddHours(-24) && paymentPlan.LastFailedChargeDate <= utcDateTimeNow )
                        {
                            //  Will be processed on next orchestration
                            processResult.SkippedCount++;
                        }
                        else
                        {
                            // Reached when the billing date is due or null, and the plan is not a
                            // PastDue plan that failed within the 24 hours before the run's
                            // instant. For example, with the instant at 12:00 UTC, a PastDue plan
                            // whose last failure was at 08:00 that day is skipped. One that failed
                            // at 11:00 the day before, or exactly 24 hours earlier, or that has no
                            // failure date, is processed.
                            await ProcessPaymentPlanAsync(paymentPlan, processResult, cancellationToken).ConfigureAwait(false);
                        }
                    }
                }

                //  Go get the next page of Payment Plans
                continuationToken = result.ContinuationToken;
            } while ( continuationToken != null );

            // Starts again from the first page, because the first loop ends only once the token is
            // null. It also fetches plans afresh rather than reusing the first-pass models.
            do
            {
                // Only an explicit true flag widens the pass to every plan with no filter. A false
                // flag or a null input keeps CanProcess and adds CanProcessIncludeAllStatuses to
                // the filter.
                var result = await paymentPlanQueryHandler.HandleAsync(input?.UpdateCalcuatedStatusesOnAllPaymentPlans == true ? new PaymentPlanGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = MAX_ITEM_COUNT
                    }
                } :
                new PaymentPlanGetAllQuery
                {
                    CanProcess = true,
                    CanProcessIncludeAllStatuses = true,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = MAX_ITEM_COUNT
                    }
                }, cancellationToken).ConfigureAwait(false);

                // Every fetched plan gets the update, whatever its dates or status. None of these
                // updates change the skipped, completed or error counts.
                if ( result != null && result.Items.Any() )
                {
                    foreach ( var paymentPlan in result.Items )
                    {
                        // The request carries the fetched plan model itself along with its id.
                        // Each update is awaited before the next one starts, so plans are handled
                        // one at a time.
                        await paymentPlanCommandHandler.HandleAsync(new Domain.PaymentPlan.Commands.PaymentPlanCommand<Domain.PaymentPlan.Commands.Requests.PaymentPlanUpdateMetadataCalculatedStatusRequest> (new Domain.PaymentPlan.Commands.PaymentPlanIdentifier
                        { 
                            Id = paymentPlan.Id
                        }, new Domain.PaymentPlan.Commands.Requests.PaymentPlanUpdateMetadataCalculatedStatusRequest
                        {
                            PaymentPlan = paymentPlan,
                        }), cancellationToken).ConfigureAwait(false);
                    }
                }

                //  Go get the next page of Payment Plans
                continuationToken = result.ContinuationToken;
            } while ( continuationToken != null );
        }

        private async Task ProcessPaymentPlanAsync(Domain.PaymentPlan.Models.PaymentPlanModel paymentPlan, PaymentPlanProcessorOrchestrationProcessResultModel processResult, CancellationToken cancellationToken = default)
        {
            // Sends a process command with an empty request and keeps the model the handler
            // returns, so the status checked below is the one after processing, not the one from
            // the query. An exception from the handler is not caught here; it ends the whole run,
            // and the caller gets no result.
            paymentPlan = await paymentPlanCommandHandler.HandleAsync(new Domain.PaymentPlan.Commands.PaymentPlanCommand<Domain.PaymentPlan.Commands.Requests.PaymentPlanProcessRequest>(new Domain.PaymentPlan.Commands.PaymentPlanIdentifier
            {
                Id = paymentPlan.Id
            }, new Domain.PaymentPlan.Commands.Requests.PaymentPlanProcessRequest
            {

            }), cancellationToken).ConfigureAwait(false);

            // Only an Error status counts as a failure. Any other status, PastDue included, counts
            // as completed.
            if ( paymentPlan.Status == Domain.PaymentPlan.Models.PaymentPlanStatusEnum.Error )
            {
                processResult.ErrorCount++;
            }
            else
            {
                processResult.CompletedCount++;
            }
        }
    }
}
