/*
 * Drives a batch that creates payment plan imports for active subscriptions. The create handler
 * works out a start date from the last orchestration's progress or input, unless a full run is
 * requested, and passes it to the repository. Rewind and terminate are passed straight through to
 * the repository. The process handler pages through active subscriptions modified on or after that
 * date, oldest change first, and filters them on finance and payment metadata. For each
 * subscription that passes, it adds a new import or reruns an existing one. Skipped, completed and
 * error counts, along with the last modified date seen, build up in one result model shared by the
 * whole run.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanCreatorOrchestration.Commands;

public class PaymentPlanCreatorOrchestrationCommandHandler : IPaymentPlanCreatorOrchestrationCommandHandler
{
    private readonly IPaymentPlanCreatorOrchestrationRepository paymentPlanCreatorOrchestrationRepository;
    /// <summary>
    /// Used only to fetch the most recent orchestration, which supplies the starting date for an
    /// incremental run.
    /// </summary>
    private readonly IPaymentPlanCreatorOrchestrationQueryHandler paymentPlanCreatorOrchestrationQueryHandler;
    private readonly ISubscriptionQueryHandler subscriptionQueryHandler;
    private readonly IPaymentPlanImportQueryHandler paymentPlanImportQueryHandler;
    private readonly IPaymentPlanImportCommandHandler paymentPlanImportCommandHandler;

    public PaymentPlanCreatorOrchestrationCommandHandler(
        IPaymentPlanCreatorOrchestrationRepository paymentPlanCreatorOrchestrationRepository,
        IPaymentPlanCreatorOrchestrationQueryHandler paymentPlanCreatorOrchestrationQueryHandler,
        ISubscriptionQueryHandler subscriptionQueryHandler, IPaymentPlanImportQueryHandler paymentPlanImportQueryHandler,
        IPaymentPlanImportCommandHandler paymentPlanImportCommandHandler)
    {
        this.paymentPlanCreatorOrchestrationRepository = paymentPlanCreatorOrchestrationRepository;
        this.paymentPlanCreatorOrchestrationQueryHandler = paymentPlanCreatorOrchestrationQueryHandler;
        this.subscriptionQueryHandler = subscriptionQueryHandler;
        this.paymentPlanImportQueryHandler = paymentPlanImportQueryHandler;
        this.paymentPlanImportCommandHandler = paymentPlanImportCommandHandler;
    }

    public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(
        PaymentPlanCreatorOrchestrationCommand<OrchestrationCreateRequest<PaymentPlanCreatorOrchestrationCreateInputModel>>
            command, CancellationToken cancellationToken = default)
    {
        DateTime? checkOnOrAfter = null;

        // A missing input is replaced with a default model, so the Full check below can never hit
        // a null.
        command.Request.Input ??= new PaymentPlanCreatorOrchestrationCreateInputModel();

        // A full run leaves CheckOnOrAfter null. An incremental run resumes from where the last
        // orchestration reached.
        if (!command.Request.Input.Full)
        {
            checkOnOrAfter = await GetCheckOnOrAfterAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        PaymentPlanCreatorOrchestrationInputModel input = new()
        {
            CheckOnOrAfter = checkOnOrAfter
        };

        // The stored input carries only the start date; Full itself is not passed on.
        return await paymentPlanCreatorOrchestrationRepository.CreateAsync(input, cancellationToken: cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(
        PaymentPlanCreatorOrchestrationCommand<OrchestrationRewindRequest> command,
        CancellationToken cancellationToken = default)
    {
        // Rolls back the given orchestration and records the caller's reason; nothing is checked
        // here first.
        return await paymentPlanCreatorOrchestrationRepository
            .RewindAsync(command.Identifier, command.Request.Reason, cancellationToken: cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<PaymentPlanCreatorOrchestrationModel> HandleAsync(
        PaymentPlanCreatorOrchestrationCommand<OrchestrationTerminateRequest> command,
        CancellationToken cancellationToken = default)
    {
        return await paymentPlanCreatorOrchestrationRepository
            .TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken: cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Prefers the last modified date the previous run recorded in its progress. If the run has no
    /// progress, it falls back to the start date that run was given.
    /// </summary>
    private async Task<DateTime?> GetCheckOnOrAfterAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            PaymentPlanCreatorOrchestrationModel model = await paymentPlanCreatorOrchestrationQueryHandler
                .HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken)
                .ConfigureAwait(false);

            return model.Progress?.LastCheckedLastModifiedDate ?? model.Input?.CheckOnOrAfter;
        }
        catch (ObjectNotFoundException)
        {
            return null;
        }
    }

    /// <summary>
    /// One result object is shared by every page and subscription, so its counters add up over the
    /// whole run.
    /// </summary>
    public async Task<PaymentPlanCreatorOrchestrationProcessResultModel> HandleAsync(
        PaymentPlanCreatorOrchestrationCommand<PaymentPlanCreatorOrchestrationProcessRequest> command,
        CancellationToken cancellationToken = default)
    {
        var processResult = new PaymentPlanCreatorOrchestrationProcessResultModel();
        await ProcessAsync(command.Request.Input, processResult, cancellationToken).ConfigureAwait(false);
        return processResult;
    }

    private async Task ProcessAsync(PaymentPlanCreatorOrchestrationInputModel input,
        PaymentPlanCreatorOrchestrationProcessResultModel processResult,
        CancellationToken cancellationToken = default)
    {
        DateTime? checkOnOrAfter = input.CheckOnOrAfter;

        PagedResult<SubscriptionModel>? results;
        string? continuationToken = null;

        // Reads up to 100 subscriptions per page and keeps asking until the store stops returning
        // a continuation token.
        do
        {
            // The ascending sort on last modified date means the last subscription seen also has
            // the newest modification date. That date can then serve as the start point for the
            // next run.
            results = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetAllQuery
            {
                ModifiedOnOrAfter = checkOnOrAfter,
                Status = "active",
                Sort = SubscriptionSortEnum.LastModifiedDate,
                SortDirection = SortDirectionEnum.Asc,
                PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 100
                }
            }, cancellationToken).ConfigureAwait(false);

            // A null or empty page adds nothing, but the loop still follows its continuation
            // token.
            if (results is { Items: not null } && results.Items.Any())
            {
                foreach (var subscription in results.Items)
                {
                    var subWithMetadata = await subscriptionQueryHandler.HandleAsync(
                        new SubscriptionGetByIdWithMetadataQuery
                        {
                            Id = subscription.Id
                        }).ConfigureAwait(false);

                    // This is set before the filters below, so skipped subscriptions still move
                    // the recorded date forward.
                    processResult.LastCheckedLastModifiedDate = subscription.AggregateInfo.LastModifiedDate;

                    // Null or non-positive financed amounts are skipped. This test also returns
                    // early when Finance is null, so Finance can be read directly further down.
                    if (subWithMetadata.Metadata.Finance?.FinancedAmount == null ||
                        subWithMetadata.Metadata.Finance.FinancedAmount <= 0)
                    {
                        processResult.SkippedCount++;
                        continue;
                    }

                    // A subscription that already carries a financial subscription id is skipped.
                    if (!string.IsNullOrEmpty(subWithMetadata.Metadata.Finance?.FinancialSubscriptionId))
                    {
                        processResult.SkippedCount++;
                        continue;
                    }

                    // The comparison is ordinal and case-sensitive, so only the exact value
                    // "remittance" passes.
                    if (subWithMetadata.Subscription.Payment.CollectionMethod != "remittance")
                    {
                        processResult.SkippedCount++;
                        continue;
                    }

                    if (subWithMetadata.Metadata.Finance.FinancedPlanStartDate == null)
                    {
                        processResult.SkippedCount++;
                        continue;
                    }

                    // A subscription without a credit card on its payment is skipped; only
                    // subscriptions that pass every check reach the import step.
                    if (subWithMetadata.Subscription.Payment.CreditCard == null)
                    {
                        processResult.SkippedCount++;
                        continue;
                    }

                    await ProcessPaymentPlanImportAsync(subscription, processResult, cancellationToken)
                        .ConfigureAwait(false);
                }
            }

            // A null page also yields a null token, which ends the loop.
            continuationToken = results?.ContinuationToken;
        } while (continuationToken != null);
    }

    private async Task ProcessPaymentPlanImportAsync(SubscriptionModel subscription,
        PaymentPlanCreatorOrchestrationProcessResultModel processResult,
        CancellationToken cancellationToken = default)
    {
        if (subscription == null)
        {
            throw new ArgumentNullException();
        }

        PaymentPlanImportModel? paymentPlanImport;

        // The import is keyed by the subscription id. A not-found result becomes null, which leads
        // to a new import below.
        try
        {
            paymentPlanImport = await paymentPlanImportQueryHandler
                .HandleAsync(new PaymentPlanImportGetByIdQuery
                {
                    Id = subscription.Id.ToString()
                })
                .ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            paymentPlanImport = null;
        }

        //skip successful imports
        if (paymentPlanImport != null && paymentPlanImport.Status == ProcessStatusEnum.Completed)
        {
            processResult.SkippedCount++;
            return;
        }

        //idempotent
        if (paymentPlanImport != null && paymentPlanImport.Status == ProcessStatusEnum.Completed)
        {
            processResult.SkippedCount++;
            return;
        }

        // A subscription with no import gets a new one; an existing import that has not completed
        // is rerun.
        if (paymentPlanImport == null)
        {
            paymentPlanImport = await paymentPlanImportCommandHandler
                .HandleAsync(new PaymentPlanImportCommand<PaymentPlanImportAddRequest>(
                    new PaymentPlanImportIdentifier(subscription.Id.ToString()), new PaymentPlanImportAddRequest(),
                    null))
                .ConfigureAwait(false);
        }
        else
        {
            try
            {
                // The identifier carries the ETag read above. If the import changed since that
                // read, the rerun raises OptimisticConcurrencyException, and the subscription is
                // counted as skipped instead of being processed twice.
                paymentPlanImport = await paymentPlanImportCommandHandler
                    .HandleAsync(new PaymentPlanImportCommand<PaymentPlanImportRerunRequest>(
                        new PaymentPlanImportIdentifier(paymentPlanImport.Id, paymentPlanImport.ETag!),
                        new PaymentPlanImportRerunRequest(),
                        null))
                    .ConfigureAwait(false);
            }
            catch (OptimisticConcurrencyException)
            {
                processResult.SkippedCount++;
                return;
            }
        }

        // The status after the add or rerun decides the count: Completed counts as completed, and
        // every other status counts as an error.
        if (paymentPlanImport.Status == ProcessStatusEnum.Completed)
        {
            processResult.CompletedCount++;
        }
        else
        {
            processResult.ErrorCount++;
        }
    }
}
