/*
 * Runs commands against payment plans that are backed by remote subscriptions: switching the
 * payment profile, cancelling, changing the next charge date and amount, processing a due charge,
 * reactivating, and syncing a calculated-status field. Most public handlers load the plan through
 * the query handler, check its status and fields, send requests through the subscription, invoice
 * or metadata web clients, then load the plan again so the returned model shows the remote result.
 * Plan bookkeeping such as status, error, failed charge count, last failed charge date and next
 * charge date lives in named subscription metadata fields. The private helpers write those fields
 * in bulk and remove the ones that no longer apply. Processing runs in a fixed order: guards,
 * precheck, charge, metadata update, and a cancel when the balance reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Queries;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Queries;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Invoice;
using Bratalor.Chargify.Domain.Invoice.Commands;
using Bratalor.Chargify.Domain.Invoice.Commands.Requests;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Invoice.Queries;
using Bratalor.Chargify.Domain.Metadata;
using Bratalor.Chargify.Domain.Metadata.Commands;
using Bratalor.Chargify.Domain.Metadata.Commands.Requests;
using Bratalor.Chargify.Domain.Metadata.Models;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Commands;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;
using Bratalor.Chargify.Domain.Subscription.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Commands;

/// <summary>
/// Holds only collaborators that the constructor sets once. No plan data is cached between calls,
/// so each handler works from a fresh read of the plan.
/// </summary>
public class PaymentPlanCommandHandler : IPaymentPlanCommandHandler
{
    private readonly ISubscriptionWebClient subscriptionWebClient;
    private readonly IPaymentPlanQueryHandler paymentPlanQueryHandler;
    private readonly IPaymentProfileCommandHandler paymentProfileCommandHandler;
    private readonly IPaymentProfileQueryHandler paymentProfileQueryHandler;
    private readonly PaymentPlanMapper paymentPlanMapper;
    private readonly IMetadataWebClient metadataWebClient;
    private readonly IInvoiceWebClient invoiceWebClient;
    /// <summary>
    /// Read when an exception is written to metadata, to choose between the bare message and the
    /// full exception text.
    /// </summary>
    private readonly ICommonConfiguration commonConfiguration;
    /// <summary>
    /// Lists a subscription's existing metadata names, so that the metadata update removes only
    /// fields that are present.
    /// </summary>
    private readonly MetadataReader metadataReader;

    public PaymentPlanCommandHandler(ISubscriptionWebClient subscriptionWebClient,
        IPaymentPlanQueryHandler paymentPlanQueryHandler,
        IPaymentProfileCommandHandler paymentProfileCommandHandler,
        IPaymentProfileQueryHandler paymentProfileQueryHandler,
        PaymentPlanMapper paymentPlanMapper,
        IMetadataWebClient metadataWebClient,
        IInvoiceWebClient invoiceWebClient,
        ICommonConfiguration commonConfiguration,
        MetadataReader metadataReader)
    {
        this.subscriptionWebClient = subscriptionWebClient;
        this.paymentPlanQueryHandler = paymentPlanQueryHandler;
        this.paymentProfileCommandHandler = paymentProfileCommandHandler;
        this.paymentProfileQueryHandler = paymentProfileQueryHandler;
        this.paymentPlanMapper = paymentPlanMapper;
        this.metadataWebClient = metadataWebClient;
        this.invoiceWebClient = invoiceWebClient;
        this.commonConfiguration = commonConfiguration;
        this.metadataReader = metadataReader;
    }

    /// <summary>
    /// Attaches a card to the plan's subscription. The card comes either from an existing payment
    /// profile id or from a new profile created from a payment token. Exactly one of the two must
    /// be given.
    /// </summary>
    public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanChangePaymentProfileRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
        // Both inputs are normalized before the null checks below, so those checks see the
        // normalized values rather than the raw request.
        command.Request.PaymentProfileId = StringNormalizer.Normalize(command.Request.PaymentProfileId, level: StringNormalizerLevelEnum.EmptyString);
        command.Request.PaymentToken = StringNormalizer.Normalize(command.Request.PaymentToken, level: StringNormalizerLevelEnum.EmptyString);

        if (command.Request.PaymentProfileId == null && command.Request.PaymentToken == null)
        {
            throw new InvalidOperationException("Must set PaymentProfileId or PaymentToken");
        }

        if (command.Request.PaymentProfileId != null && command.Request.PaymentToken != null)
        {
            throw new InvalidOperationException("Cannot have more than one payment option. PaymentProfileId or PaymentToken cannot both be set.");
        }

        var paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);

        PaymentProfile.Models.PaymentProfileModel paymentProfile;
        // With a token, a new profile is created for the plan's own customer, with the request's
        // gateway handle passed through. Otherwise the existing profile is loaded by its id.
        if (command.Request.PaymentToken != null)
        {
            paymentProfile = await paymentProfileCommandHandler.HandleAsync(new PaymentProfileCommand<PaymentProfileCreateRequest>(new PaymentProfileIdentifier(), new PaymentProfileCreateRequest
            {
                CustomerId = paymentPlan.Customer.Id,
                PaymentToken = command.Request.PaymentToken,
                GatewayHandle = command.Request.GatewayHandle
            }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
        }
        else
        {
            paymentProfile = await paymentProfileQueryHandler.HandleAsync(new PaymentProfileGetByIdQuery
            {
                Id = command.Request.PaymentProfileId
            }, cancellationToken).ConfigureAwait(false);
        }

        // If the PaymentPlan already has correct credit card, we don't need to do anything
        if (paymentPlan.CreditCard?.Id != null && paymentPlan.CreditCard.Id == paymentProfile.Id)
        {
            // The early return skips both the remote change and the reload, and returns the plan
            // as it was first loaded.
            return paymentPlan;
        }

        // The plan id and the profile id must both parse as long. A non-numeric id makes
        // long.Parse throw FormatException before any remote change is made.
        await subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionChangePaymentProfileRequest>(new SubscriptionIdentifier(long.Parse(command.Identifier.Id)), new SubscriptionChangePaymentProfileRequest
        {
            PaymentProfileId = long.Parse(paymentProfile.Id)
        }), cancellationToken).ConfigureAwait(false);

        // Reloaded so that the returned model carries the newly attached card.
        paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);

        return paymentPlan;
    }

    /// <summary>
    /// Cancels the subscription immediately rather than at the end of the period. Only Canceled and
    /// Completed plans are rejected, so Active, PastDue, Error and FailedPayment plans can all be
    /// cancelled. The process handler also calls this when the balance is zero.
    /// </summary>
    public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanCancelRequest> command, CancellationToken cancellationToken = default)
    {
        var paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);

        if (paymentPlan.Status == PaymentPlanStatusEnum.Canceled)
        {
            throw new InvalidOperationException("Cannot cancel if the status is already Canceled");
        }

        if (paymentPlan.Status == PaymentPlanStatusEnum.Completed)
        {
            throw new InvalidOperationException("Cannot cancel if the status is Completed");
        }

        await subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionCancelRequest>(new SubscriptionIdentifier
        {
            Id = long.Parse(command.Identifier.Id)
        }, new SubscriptionCancelRequest
        {
            CancelAtEndOfPeriod = false,
            CancellationMessage = "canceled pro_payment_plan",
            ReasonCode = null
        })).ConfigureAwait(false);

        return await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    ///     Changes the next_billing_date and next_billing_amount on a PaymentPlan.
    /// </summary>
    /// <remarks>This setup is here to be used when customer is requesting extra grace period, to not to close out TM</remarks>
    /// <param name="command"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanChangeRequest> command, CancellationToken cancellationToken = default)
    {
        // The guards run in order, and the first failure throws. Example with a balance of 300: an
        // amount of 350 fails the balance check, 0 passes it but fails the positive check, and 100
        // passes both. A date 26 days before now is then rejected, while one 24 days before now is
        // accepted.
        var paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);

        // prevent Metadata change request
        if (paymentPlan.Status == PaymentPlanStatusEnum.Completed)
        {
            throw new InvalidOperationException("Cannot change if the status is Completed");
        }

        // Prevent change of financed amount if next billing amount is greater than the balance
        if (command.Request.NextBillingAmount > paymentPlan.Balance)
        {
            throw new InvalidOperationException("Next Billing Amount must be equal to or less than the balance.");
        }

        // guard to prevent setting amount to zero
        if (command.Request.NextBillingAmount <= 0)
        {
            throw new InvalidOperationException("Next Billing Amount must be greater than zero.");
        }

        // guard against date more than 25 days in the past which causes process issues
        if (command.Request.NextBillingDate < DateTime.UtcNow.AddDays(-25))
        {
            throw new InvalidOperationException("Next Billing Date cannot be more than 25 days in the past.");
        }

        // The date is stored in round-trip "o" format, which is the same form the process path
        // writes for the next charge date.
        var changeRequests = new List<MetadataChangeRequest>();
        changeRequests.Add(new MetadataChangeRequest
        {
            Name = "Financed Plan Next Charge Date",
            Value = command.Request.NextBillingDate.ToString("o")
        });

        changeRequests.Add(new MetadataChangeRequest
        {
            Name = "Financed Monthly Payment Amount",
            Value = command.Request.NextBillingAmount.ToString()
        });

        // Both fields go to the subscription's metadata in one bulk request keyed by the plan id.
        // Status, error and failed count fields are left as they are.
        await metadataWebClient.HandleAsync(new MetadataCommand<MetadataBulkChangeRequest>(new MetadataIdentifier
        {
            ResourceType = "subscriptions",
            ResourceId = long.Parse(paymentPlan.Id)
        }, new MetadataBulkChangeRequest
        {
            ChangeRequests = changeRequests
        })).ConfigureAwait(false);

        paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

        return paymentPlan;
    }

    /// <summary>
    /// Charges one installment of a due plan and records the outcome in metadata. Guard violations
    /// throw, while precheck problems are recorded as an Error status instead of thrown. A zero
    /// balance, whether before or after the charge, ends in a cancel.
    /// </summary>
    public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanProcessRequest> command, CancellationToken cancellationToken = default)
    {
        var paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);

        if (paymentPlan.Status != PaymentPlanStatusEnum.Active && paymentPlan.Status != PaymentPlanStatusEnum.PastDue && paymentPlan.Status != PaymentPlanStatusEnum.Error)
        {
            throw new InvalidOperationException("Cannot process if the status is not equal to Active, PastDue, or Error");
        }

        // A null next billing date passes this guard and is caught later by the precheck, which
        // records it as an error.
        if (paymentPlan.NextBillingDate != null && paymentPlan.NextBillingDate > DateTime.UtcNow)
        {
            throw new InvalidOperationException("Cannot process If Next Billing Date is in the future");
        }

        // Guard to make sure we don't reprocess the same financed plan
        if (paymentPlan.Status == PaymentPlanStatusEnum.PastDue
            && paymentPlan.LastFailedChargeDate != null
            && DateTime.UtcNow - paymentPlan.LastFailedChargeDate.Value < TimeSpan.FromHours(24))
        {
            // Example: a Past Due plan whose last failed charge was 11 hours ago is rejected here,
            // while one that failed 25 hours ago goes ahead.
            throw new InvalidOperationException("Cannot process If Status is Past Due and Financed Plan Last Failed Charge Date was less than 24 hours ago");
        }

        if (paymentPlan.Balance == 0)
        {
            // A plan with nothing left to pay is cancelled instead of charged. The cancel handler
            // receives CancellationToken.None rather than the caller's token.
            return await HandleAsync(new PaymentPlanCommand<PaymentPlanCancelRequest>(command.Identifier, new PaymentPlanCancelRequest(), null), CancellationToken.None).ConfigureAwait(false);
        }

        // Precheck problems do not throw. They set the Error status and error text, and the
        // reloaded plan is returned. A later run accepts Error plans again, so it will retry once
        // the data is fixed.
        var processPrecheckError = GetProccessPrecheckError(paymentPlan);
        if (!string.IsNullOrEmpty(processPrecheckError))
        {
            await LogErrorAsync(paymentPlan, processPrecheckError).ConfigureAwait(false);
            return await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
            {
                Id = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);
        }

        // Active and Error plans share one outcome. On success the status becomes Active, the
        // failed count and error are removed, and the next charge date moves forward one month.
        // Because DateTime.AddMonths clamps, the 31st followed by a 30-day month gives the 30th.
        if (paymentPlan.Status == PaymentPlanStatusEnum.Active || paymentPlan.Status == PaymentPlanStatusEnum.Error)
        {
            Exception exception = null;
            try
            {
                await ChargeAsync(paymentPlan, cancellationToken).ConfigureAwait(false);
                await UpdatePaymentPlanMetadata(paymentPlan.Id, PaymentPlanStatusEnum.Active.ToString(), null, paymentPlan.NextBillingDate.Value.AddMonths(1)).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (exception != null)
            {
                // The first failure from Active or Error sets Past Due with a count of 1, keeps
                // the next charge date, stores the error, and stamps the last failed charge date
                // with the current time.
                await UpdatePaymentPlanMetadata(paymentPlan.Id, "Past Due", 1, paymentPlan.NextBillingDate.Value, exception).ConfigureAwait(false);
            }
        }
        else if (paymentPlan.Status == PaymentPlanStatusEnum.PastDue)
        {
            Exception exception = null;
            try
            {
                await ChargeAsync(paymentPlan, cancellationToken).ConfigureAwait(false);
                await UpdatePaymentPlanMetadata(paymentPlan.Id, PaymentPlanStatusEnum.Active.ToString(), null, paymentPlan.NextBillingDate.Value.AddMonths(1)).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (exception != null)
            {
                // A missing count reads as 0, so failures go 1, 2, 3, 4. When the fifth failure
                // reaches 5, the status becomes Failed Payment and the count field is removed
                // instead of stored.
                int? failedCount = paymentPlan.FailedChargeCount.GetValueOrDefault() + 1;
                var updatedStatus = "Past Due";

                if (failedCount >= 5)
                {
                    updatedStatus = "Failed Payment";
                    failedCount = null;
                }

                await UpdatePaymentPlanMetadata(paymentPlan.Id, updatedStatus, failedCount, paymentPlan.NextBillingDate.Value, exception).ConfigureAwait(false);
            }
        }

        // Reloaded so that the balance check below sees the effect of the charge just made.
        paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);

        // if no balance, cancel plan
        if (paymentPlan.Balance == 0)
        {
            // A charge that clears the balance ends in a cancel. The metadata written just before
            // the cancel still holds Active as the calculated status, which is why the sync below
            // follows.
            paymentPlan = await HandleAsync(new PaymentPlanCommand<PaymentPlanCancelRequest>(command.Identifier, new PaymentPlanCancelRequest(), null), CancellationToken.None).ConfigureAwait(false);

            // it is important to update plan metadata if it changed
            await UpdatePaymentPlanCalculatedStatusIfNeededAsync(paymentPlan);
        }

        return paymentPlan;
    }

    /// <summary>
    /// Writes one metadata field, and only when the status string derived from the plan differs
    /// from the stored calculated status. This avoids a remote write when they already match.
    /// </summary>
    private async Task UpdatePaymentPlanCalculatedStatusIfNeededAsync(PaymentPlanModel paymentPlan)
    {
        var calculatedStatus = GetPaymentPlanStatusAsString(paymentPlan.Status);
        if (calculatedStatus != paymentPlan.MetadataFinancedPlanCalculatedStatus)
        {
            await metadataWebClient.HandleAsync(new MetadataCommand<MetadataChangeRequest>(new MetadataIdentifier
            {
                ResourceType = "subscriptions",
                ResourceId = long.Parse(paymentPlan.Id)
            }, new MetadataChangeRequest
            {
                Name = "Financed Plan Calculated Status",
                Value = calculatedStatus
            })).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Gives the two statuses whose labels contain spaces the same text that the process path
    /// stores. Any other value uses its enum name, so Canceled becomes "Canceled".
    /// </summary>
    private static string GetPaymentPlanStatusAsString(PaymentPlanStatusEnum status)
    {
        if (status == PaymentPlanStatusEnum.FailedPayment)
        {
            return "Failed Payment";
        }

        if (status == PaymentPlanStatusEnum.PastDue)
        {
            return "Past Due";
        }

        return status.ToString();
    }

    /// <summary>
    /// Tops up the subscription's prepayment by the shortfall only, then applies the full
    /// installment to the earliest invoice. Example: with a prepayment of 30 and an amount of 100,
    /// a card prepayment of 70 is made. With a prepayment of 120, no card charge happens. The
    /// precheck has already ensured that the card and the amount are set.
    /// </summary>
    private async Task ChargeAsync(PaymentPlanModel paymentPlan, CancellationToken cancellationToken)
    {
        if (paymentPlan.PrepaymentBalance < paymentPlan.NextBillingAmount.Value)
        {
            await subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionCreatePrepaymentRequest>(new SubscriptionIdentifier
            {
                Id = long.Parse(paymentPlan.Id)
            }, new SubscriptionCreatePrepaymentRequest
            {
                Amount = paymentPlan.NextBillingAmount.Value - paymentPlan.PrepaymentBalance,
                PaymentProfileId = long.Parse(paymentPlan.CreditCard.Id),
                Method = "credit_card_on_file",
                Details = "Prepayment made against a subcription using card on file",
                Memo = "Creating prepayment"
            }), cancellationToken).ConfigureAwait(false);
        }

        // Sorting ascending by creation date with a page size of one yields the subscription's
        // first invoice.
        var invoices = (await invoiceWebClient.HandleAsync(new InvoiceGetAllQuery
        {
            PageParameters = new PageParametersModel
            {
                MaxItemCount = 1
            },
            SubscriptionId = long.Parse(paymentPlan.Id),
            Sort = SortEnum.Asc,
            DateField = InvoiceDateFieldEnum.CreatedAt
        }, cancellationToken).ConfigureAwait(false)).Items?.FirstOrDefault();

        if (invoices == null)
        {
            // Raised when Items is null or empty. Inside the process handler this is caught and
            // handled like any failed charge.
            throw new ObjectNotFoundException($"First invoice for payment plan {paymentPlan.Id} not found.");
        }

        // Applied with CancellationToken.None, so once the prepayment exists, the caller's
        // cancellation does not stop it from being applied to the invoice.
        await invoiceWebClient.HandleAsync(new InvoiceCommand<InvoiceCreatePaymentRequest>(new InvoiceIdentifier { Id = invoices.Uid }, new InvoiceCreatePaymentRequest
        {
            Type = "prepayment",
            Payment = new InvoiceCreatePaymentPaymentRequest
            {
                Amount = paymentPlan.NextBillingAmount.Value,
                Memo = "Applying prepayment balance to the invoice"
            }
        }), CancellationToken.None).ConfigureAwait(false);

    }

    /// <summary>
    /// Builds two lists: fields to set and field names to remove. The status, next charge date and
    /// calculated status are always set. The error and failed count are set when given and removed
    /// when null. The last failed charge date is set to now only for Past Due or Failed Payment.
    /// Example: a successful charge queues the error, the count and the last failed charge date for
    /// removal.
    /// </summary>
    private async Task UpdatePaymentPlanMetadata(string paymentPlanId,
        string status,
        int? failedCount,
        DateTime nextChargeDate,
        Exception exception = null)
    {
        var changeRequests = new List<MetadataChangeRequest>();
        var metadataNamesToRemove = new List<string>();

        changeRequests.Add(new MetadataChangeRequest
        {
            Name = "Financed Plan Status",
            Value = status
        });

        if (exception == null)
        {
            metadataNamesToRemove.Add("Financed Plan Error");
        }
        else
        {
            changeRequests.Add(new MetadataChangeRequest
            {
                Name = "Financed Plan Error",
                Value = commonConfiguration.IsProduction ? exception.Message : exception.ToString()
            });
        }

        if (failedCount == null)
        {
            metadataNamesToRemove.Add("Financed Plan Failed Charge Count");
        }
        else
        {
            changeRequests.Add(new MetadataChangeRequest
            {
                Name = "Financed Plan Failed Charge Count",
                Value = failedCount.ToString()
            });
        }

        if (status == "Past Due" || status == "Failed Payment")
        {
            changeRequests.Add(new MetadataChangeRequest
            {
                Name = "Financed Plan Last Failed Charge Date",
                Value = DateTime.UtcNow.ToString("o")
            });
        }
        else
        {
            metadataNamesToRemove.Add("Financed Plan Last Failed Charge Date");
        }

        changeRequests.Add(new MetadataChangeRequest
        {
            Name = "Financed Plan Next Charge Date",
            Value = nextChargeDate.ToString("o")
        });
        changeRequests.Add(new MetadataChangeRequest
        {
            Name = "Financed Plan Calculated Status",
            Value = status
        });

        if (changeRequests.Any())
        {
            await metadataWebClient.HandleAsync(new MetadataCommand<MetadataBulkChangeRequest>(new MetadataIdentifier
            {
                ResourceType = "subscriptions",
                ResourceId = long.Parse(paymentPlanId)
            }, new MetadataBulkChangeRequest
            {
                ChangeRequests = changeRequests
            })).ConfigureAwait(false);
        }

        if (metadataNamesToRemove.Any())
        {
            // The removal list is cut down to names that already exist. When the reader returns
            // null or no names, the list is left unfiltered and every collected name is sent for
            // removal.
            var existingMetadataNames = (await metadataReader.GetAllMetadataForSubscriptionAsync(long.Parse(paymentPlanId)).ConfigureAwait(false))?.Select(m => m.Name)?.ToList();
            if (existingMetadataNames != null && existingMetadataNames.Any())
            {
                metadataNamesToRemove = metadataNamesToRemove.Where(m => existingMetadataNames.Contains(m)).ToList();
            }
        }

        if (metadataNamesToRemove.Any())
        {
            await metadataWebClient.HandleAsync(new MetadataCommand<MetadataBulkRemoveRequest>(new MetadataIdentifier
            {
                ResourceType = "subscriptions",
                ResourceId = long.Parse(paymentPlanId)
            }, new MetadataBulkRemoveRequest
            {
                Names = metadataNamesToRemove
            })).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Returns the first failing check as a message, or null when all pass. The order matters: a
    /// missing date is reported before a stale one, and a missing amount before a non-positive one.
    /// </summary>
    private string GetProccessPrecheckError(PaymentPlanModel paymentPlan)
    {
        if (paymentPlan.NextBillingDate == null)
        {
            return "Financed Plan Next Charge Date invalid or not set";
        }

        if (paymentPlan.NextBillingDate < DateTime.UtcNow.AddDays(-25))
        {
            return "Financed Plan Next Charge Date is more than 25 days in the past";
        }

        if (paymentPlan.CreditCard == null)
        {
            return "Credit Card is not set";
        }

        if (paymentPlan.NextBillingAmount == null)
        {
            return "Financed Monthly Payment Amount invalid or not set";
        }

        if (paymentPlan.NextBillingAmount <= 0)
        {
            return "Financed Monthly Payment Amount is not positive number";
        }

        return null;
    }

    /// <summary>
    /// Records a precheck message and moves the plan to Error unless it is already there. The
    /// failed count, the next charge date and the last failed charge date are left untouched. An
    /// empty message is rejected by the validator.
    /// </summary>
    private async Task LogErrorAsync(PaymentPlanModel paymentPlan, string error)
    {
        RequiredStringValidator.Validate(error, nameof(error));

        var changeRequests = new List<MetadataChangeRequest>();
        changeRequests.Add(new MetadataChangeRequest
        {
            Name = "Financed Plan Error",
            Value = error
        });

        if (paymentPlan.Status != PaymentPlanStatusEnum.Error)
        {
            changeRequests.Add(new MetadataChangeRequest
            {
                Name = "Financed Plan Status",
                Value = PaymentPlanStatusEnum.Error.ToString()
            });
        }

        if (changeRequests.Any())
        {
            await metadataWebClient.HandleAsync(new MetadataCommand<MetadataBulkChangeRequest>(new MetadataIdentifier
            {
                ResourceType = "subscriptions",
                ResourceId = long.Parse(paymentPlan.Id)
            }, new MetadataBulkChangeRequest
            {
                ChangeRequests = changeRequests
            })).ConfigureAwait(false);
        }
    }

    /// <summary>
    ///     Reactivates a canceled or failed payment plan
    /// </summary>
    /// <param name="command"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<PaymentPlanModel> HandleAsync(PaymentPlanCommand<PaymentPlanReactivateRequest> command, CancellationToken cancellationToken = default)
    {
        var paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);

        // Only Canceled and FailedPayment plans can be reactivated. Any other status throws before
        // any remote call is made.
        if (paymentPlan.Status != PaymentPlanStatusEnum.Canceled && paymentPlan.Status != PaymentPlanStatusEnum.FailedPayment)
        {
            throw new InvalidOperationException("Cannot reactivate if the status is not in Canceled or Payment Failed");
        }

        if (paymentPlan.Status == PaymentPlanStatusEnum.Canceled)
        {
            // The subscription is brought back with its balance preserved and with credits and
            // prepayments usable, then placed on hold right away. A FailedPayment plan skips both
            // calls and only has its metadata reset.
            await subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionReactivateRequest>(new SubscriptionIdentifier
            {
                Id = long.Parse(command.Identifier.Id)
            }, new SubscriptionReactivateRequest
            {
                Resume = false,
                PreserveBalance = true,
                UseCreditsAndPrepayments = true
            })).ConfigureAwait(false);
            await subscriptionWebClient.HandleAsync(new SubscriptionCommand<SubscriptionHoldRequest>(new SubscriptionIdentifier
            {
                Id = long.Parse(command.Identifier.Id)
            }, new SubscriptionHoldRequest())).ConfigureAwait(false);
        }

        // Resets the status to Active, clears the count and error, and keeps the current next
        // charge date. A null NextBillingDate makes .Value throw InvalidOperationException here.
        await UpdatePaymentPlanMetadata(paymentPlan.Id, PaymentPlanStatusEnum.Active.ToString(), null, paymentPlan.NextBillingDate.Value).ConfigureAwait(true);

        paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery
        {
            Id = command.Identifier.Id
        }, cancellationToken).ConfigureAwait(false);

        return paymentPlan;
    }

    /// <summary>
    /// Works on the model supplied in the request rather than a reloaded one, comparing its status
    /// with its stored calculated-status field.
    /// </summary>
    public async Task HandleAsync(PaymentPlanCommand<PaymentPlanUpdateMetadataCalculatedStatusRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request?.PaymentPlan == null)
        {
            throw new ArgumentNullException(nameof(command.Request.PaymentPlan));
        }

        await UpdatePaymentPlanCalculatedStatusIfNeededAsync(command.Request.PaymentPlan);
    }
}
