/*
 * Mirrors a billing subscription's service credit into NetSuite and records each step on a
 * persisted import aggregate. The public handlers validate the command, then load or insert the
 * aggregate through the repository. The Add and Rerun handlers also fetch the Chargify
 * subscription and hand the model to ProcessAsync. ProcessAsync makes sure the customer has a
 * NetSuite id, collects the subscription's credit notes that are not yet recorded, and creates
 * NetSuite credit memos, invoice credit applications or customer refunds. Every change is written
 * back by reloading the aggregate with the model's current Id and ETag, applying one request and
 * updating. For that reason each step must receive the model returned by the step before it.
 * Failures are stored on the aggregate as an error. A run that gets through without one is marked
 * completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries.Results;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.StatusEnums;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries.Results;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Queries;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Queries;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.CreditNote.Models;
using Bratalor.Chargify.Domain.CreditNote.Queries;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Invoice.Queries;
using Bratalor.Chargify.Domain.Subscription.Models;
using Bratalor.Chargify.Domain.Subscription.Queries;
using Bratalor.NetSuite2.Domain.CreditMemo.Commands;
using Bratalor.NetSuite2.Domain.CreditMemo.Commands.Requests;
using Bratalor.NetSuite2.Domain.CreditMemo.Models;
using Bratalor.NetSuite2.Domain.CreditMemo.Queries;
using Bratalor.NetSuite2.Domain.Customer.Models;
using Bratalor.NetSuite2.Domain.Common.Models;
using Bratalor.NetSuite2.Domain.CustomerRefund.Commands;
using Bratalor.NetSuite2.Domain.CustomerRefund.Commands.Requests;
using Bratalor.NetSuite2.Domain.CustomerRefund.Models;
using Bratalor.NetSuite2.Domain.Invoice.Commands;
using Bratalor.NetSuite2.Domain.Invoice.Commands.Requests;
using Bratalor.NetSuite2.Domain.Invoice.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries.Parameters;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;

/// <summary>
/// Offers one public HandleAsync overload for each of four request types: add, rerun, reset start
/// and end times, and complete for user. Every model the repository returns in this class gets
/// AddProperties called on it before it is used or returned.
/// </summary>
public class SubscriptionServiceCreditNetSuiteImportCommandHandler(
        ISubscriptionServiceCreditNetSuiteImportRepository subscriptionServiceCreditNetSuiteImportRepository,
        InvoiceNetSuiteImport.Queries.IInvoiceNetSuiteImportQueryHandler invoiceNetSuiteImportQueryHandler,
        InvoiceNetSuiteImport.Commands.IInvoiceNetSuiteImportCommandHandler invoiceNetSuiteImportCommandHandler,
        NetSuite2.Domain.CustomerPayment.ICustomerPaymentWebClient netSuiteCustomerPaymentWebClient,
        NetSuite2.Domain.Customer.ICreditMemoWebClient netSuiteCreditMemoWebClient,
        CustomerNetSuiteImport.Queries.ICustomerNetSuiteImportQueryHandler customerNetSuiteImportQueryHandler,
        CustomerNetSuiteImport.Commands.ICustomerNetSuiteImportCommandHandler customerNetSuiteImportCommandHandler,
        Chargify.Domain.Subscription.ISubscriptionWebClient subscriptionWebClient,
        Chargify.Domain.CreditNote.ICreditNoteWebClient creditNoteWebClient,
        Chargify.Domain.Invoice.IInvoiceWebClient invoiceWebClient,
        ICommonConfiguration commonConfiguration,
        PaymentPlan.Queries.IPaymentPlanQueryHandler paymentPlanQueryHandler,
        NetSuite2.Domain.CustomerRefund.ICustomerRefundWebClient netSuiteCustomerRefundWebClient,
        NetSuite2.Domain.Invoice.IInvoiceWebClient netSuiteInvoiceWebClient)
        : ISubscriptionServiceCreditNetSuiteImportCommandHandler
{
    /// <summary>
    /// Creates the import for a subscription and processes it in the same call. The identifier Id
    /// must be the numeric subscription id. The subscription is fetched before anything is
    /// inserted, so a bad Id or a failed fetch leaves no aggregate behind.
    /// </summary>
    public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // This only checks that the Id is present. A non-numeric value still gets through and then
        // fails in long.Parse on the next line with a FormatException.
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        var subscription = await subscriptionWebClient.HandleAsync(new SubscriptionGetByIdQuery{Id=long.Parse(command.Identifier.Id)}, cancellationToken).ConfigureAwait(false);

        // The subscription's UpdatedAt and Currency are captured when the aggregate is created.
        // The currency used for NetSuite documents later comes from the subscription object, not
        // from this stored value.
        var request = new SubscriptionServiceCreditNetSuiteImportAddForAggregateRequest { SubscriptionLastModifiedDate = subscription.UpdatedAt, SubscriptionCurrency = subscription.Currency };

        var newAggregate = new SubscriptionServiceCreditNetSuiteImportAggregate(command.Identifier,request);
        
        var model = await subscriptionServiceCreditNetSuiteImportRepository.InsertAsync(newAggregate, command.CreatedByUserId, token: cancellationToken).ConfigureAwait(false);
        model.AddProperties();

        // ProcessAsync throws unless the status is Running, so the aggregate created by this
        // request must leave the model in that state.
        model = await ProcessAsync(model, subscription, cancellationToken).ConfigureAwait(false);

        return model;
    }
    
    /// <summary>
    /// Re-runs an existing import. The ETag is required here, unlike in Add, because the aggregate
    /// is loaded by the full identifier rather than created.
    /// </summary>
    public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        var subscription = await subscriptionWebClient.HandleAsync(new SubscriptionGetByIdQuery { Id = long.Parse(command.Identifier.Id) }, cancellationToken).ConfigureAwait(false);

        // The subscription is fetched before the aggregate is loaded. This means the UpdatedAt
        // passed into the rerun request reflects the billing side at the time of this call.
        var aggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // With Force set, the lock check is skipped entirely. Force is also passed on to the
        // aggregate in the rerun request below.
        if (!command.Request.Force)
        {
            ValidateLock(aggregateWithMetadata);
        }
        
        // RunOnlyCreditNoteImport is stored on the aggregate here and read back from the model by
        // ProcessAsync to pick its branch.
        var request = new SubscriptionServiceCreditNetSuiteImportRerunForAggregateRequest { SubscriptionLastModifiedDate = subscription.UpdatedAt, Force = command.Request.Force, RunOnlyCreditNoteImport = command.Request.RunOnlyCreditNoteImport };

        aggregateWithMetadata.Aggregate.Apply(request);

        var model = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, token: cancellationToken).ConfigureAwait(false);
        model.AddProperties();

        model = await ProcessAsync(model, subscription, cancellationToken).ConfigureAwait(false);

        return model;
    }

    /// <summary>
    /// Runs one import pass over a Running model and returns the final model. Any exception inside
    /// the try is recorded on the aggregate as an error and returned as a model, not rethrown.
    /// Possible outcomes include new credit notes, a changed credit balance, or nothing to do. When
    /// there is nothing to do, the pass goes straight to completed.
    /// </summary>
    private async Task<SubscriptionServiceCreditNetSuiteImportModel> ProcessAsync(SubscriptionServiceCreditNetSuiteImportModel model, SubscriptionModel subscription, CancellationToken cancellationToken = default)
    {
        // This check sits outside the try. A model that is not Running makes the caller get the
        // exception, and no error is recorded on the aggregate.
        if (model.Status != Common.Models.ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Status must be running to process");
        }

        try
        {
            // A previous pass that set the start marker but not the end marker stopped partway
            // through its NetSuite writes. Running again could create the same memos, credits or
            // refunds twice, so this pass stops here. The exception is caught below and stored as
            // the error.
            if (model.ImportStarted != null && model.ImportEnded == null)
            {
                throw new Exception("The import started but did not finish. Manual intervention required. Previous Error: " + model.Error?.Message);
            }

            // This is resolved before any marker is set. A customer without a NetSuite id fails
            // the pass without recording a start.
            var customerNetSuiteImport = await GetCustomerNetSuiteImportAsync(subscription, cancellationToken).ConfigureAwait(false);
            
            // The cast to decimal happens before the division, so a balance of 12345 cents becomes
            // 123.45 rather than an integer-divided value.
            var subscriptionCreditBalance = (decimal)subscription.CreditBalanceInCents / 100;

            var subscriptionCreditNotes = await GetAllSubscriptionCreditNotesAsync(subscription.Id.ToString(), cancellationToken).ConfigureAwait(false);
            // Credit notes whose Uid is already among the model's CreditNoteImports are dropped.
            // Each note is therefore sent to NetSuite at most once across reruns, once its import
            // has been recorded.
            var subscriptionCreditNotesToBeImported = GetAllSubscriptionCreditNotesToBeImported(subscriptionCreditNotes, model);

            // In credit-note-only mode, every outstanding note goes through the invoice-credit
            // path. No credit memo is created, no refund is made, and the stored service credit
            // balance is not changed.
            if (model.RunOnlyCreditNoteImport)
            {
                model = await MarkServiceCreditImportStartedAsync(model, cancellationToken).ConfigureAwait(false);

                foreach (var creditNote in subscriptionCreditNotesToBeImported)
                {
                    // A null result means nothing was applied, for example because there are no
                    // applications or the applied amount is zero. No record is added in that case,
                    // so the same note is picked up again on the next run.
                    var creditNoteImportCustomerPaymentInputModel = await AddNetSuiteInvoiceCreditsAsync(subscription, creditNote, customerNetSuiteImport, cancellationToken).ConfigureAwait(false);
                    if (creditNoteImportCustomerPaymentInputModel != null)
                    {
                        model = await AddCreditNoteImportAsync(model, creditNote, creditNoteImportCustomerPaymentInputModel, cancellationToken).ConfigureAwait(false);
                    }
                }

                model = await MarkServiceCreditImportEndedAsync(model, cancellationToken).ConfigureAwait(false);
            }
            else if (subscriptionCreditNotesToBeImported != null && subscriptionCreditNotesToBeImported.Any())
            {
                model = await MarkServiceCreditImportStartedAsync(model, cancellationToken).ConfigureAwait(false);

                // When the stored balance still equals the current one, the credit the new notes
                // consumed has not been put into NetSuite yet. Example: stored 50, current 50,
                // notes applied 20 gives a memo of 20, and the stored balance stays 50.
                if (model.SubscriptionServiceCreditBalance == subscriptionCreditBalance)
                {
                    var chargifyCreditNoteAppliedAmount =
                        subscriptionCreditNotesToBeImported.Sum(n => n.AppliedAmount);
                    var creditMemo = await CreateNetSuiteCreditMemoAsync(subscription, chargifyCreditNoteAppliedAmount, customerNetSuiteImport, cancellationToken).ConfigureAwait(false);

                    model = await AddServiceCreditImportAsync(model, creditMemo.Id, cancellationToken).ConfigureAwait(false);
                    model = await UpdateServiceCreditBalanceAsync(model, subscriptionCreditBalance, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    // Here the credit to add is the new notes' applied total plus the current
                    // balance, minus what was last stored. Example: stored 30, current 10, notes
                    // 25 gives a total of 35 and a memo of 5. With stored 40, current 10 and notes
                    // 25, no memo is created.
                    decimal diff = 0;
                    var totalAmount =  subscriptionCreditNotesToBeImported.Sum(n => n.AppliedAmount)+ subscriptionCreditBalance;

                    if (totalAmount > model.SubscriptionServiceCreditBalance)
                    {
                        diff = totalAmount - model.SubscriptionServiceCreditBalance;
                    }

                    if (diff > 0)
                    {
                        var creditMemo = await CreateNetSuiteCreditMemoAsync(subscription, diff, customerNetSuiteImport, cancellationToken).ConfigureAwait(false);

                        model = await AddServiceCreditImportAsync(model, creditMemo.Id, cancellationToken).ConfigureAwait(false);
                    }

                    // The stored balance is moved to the current balance even when no memo was
                    // created. The next comparison then starts from the new figure.
                    model = await UpdateServiceCreditBalanceAsync(model, subscriptionCreditBalance, cancellationToken).ConfigureAwait(false);
                }

                // Each note is routed by its contents. A note with both refunds and applications
                // goes to the refund path, and a note with only applications goes to the
                // invoice-credit path. A note with neither is not recorded and stays outstanding
                // for the next run.
                foreach (var creditNote in subscriptionCreditNotesToBeImported)
                {
                    CreditNoteImportCustomerPaymentInputModel? creditNoteImportCustomerPaymentInputModel = null;
                    // The null-conditional with == true treats a null Refunds or Applications list
                    // as empty, so neither path is taken for it.
                    if (creditNote.Refunds?.Any() == true && creditNote.Applications?.Any() == true)
                    {
                        creditNoteImportCustomerPaymentInputModel = await CreateNetSuiteCustomerRefundAndApplyToCreditMemoAsync(subscription,creditNote, customerNetSuiteImport, cancellationToken).ConfigureAwait(false);
                    } 
                    else if (creditNote.Applications?.Any() == true)
                    {
                        creditNoteImportCustomerPaymentInputModel = await AddNetSuiteInvoiceCreditsAsync(subscription, creditNote, customerNetSuiteImport, cancellationToken).ConfigureAwait(false);
                    }

                    if (creditNoteImportCustomerPaymentInputModel != null)
                    {
                        model = await AddCreditNoteImportAsync(model, creditNote, creditNoteImportCustomerPaymentInputModel, cancellationToken).ConfigureAwait(false);
                    }
                }

                model = await MarkServiceCreditImportEndedAsync(model, cancellationToken).ConfigureAwait(false);
            }
            else if (model.SubscriptionServiceCreditBalance != subscriptionCreditBalance)
            {
                model = await MarkServiceCreditImportStartedAsync(model, cancellationToken).ConfigureAwait(false);

                if (subscriptionCreditBalance > model.SubscriptionServiceCreditBalance)
                {
                    var diff = subscriptionCreditBalance - model.SubscriptionServiceCreditBalance;

                    var creditMemo = await CreateNetSuiteCreditMemoAsync(subscription, diff, customerNetSuiteImport, cancellationToken).ConfigureAwait(false);

                    model = await AddServiceCreditImportAsync(model, creditMemo.Id, cancellationToken).ConfigureAwait(false);

                    model = await UpdateServiceCreditBalanceAsync(model, subscriptionCreditBalance, cancellationToken).ConfigureAwait(false);
                }

                model = await MarkServiceCreditImportEndedAsync(model, cancellationToken).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            // The reload uses the Id and ETag of the last model returned inside the try. This way
            // the error is applied on top of whatever steps were already persisted. An exception
            // thrown while recording the error is not caught.
            var aggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(new SubscriptionServiceCreditNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
            aggregateWithMetadata.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportErrorRequest{ Error = ExceptionToErrorConverter.Convert(ex, true) });

            // All updates made during processing are attributed to the aggregate's
            // LastModifiedByUserId rather than to the command's user.
            model = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, token: cancellationToken).ConfigureAwait(false);
            model.AddProperties();
            
            return model;
        }

        // Completion is applied only when the try finished without an exception. The error path
        // above returns before reaching here.
        var updatedAggregate = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(new SubscriptionServiceCreditNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

        updatedAggregate.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportCompletedRequest());

        model = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(updatedAggregate, model.AggregateInfo.LastModifiedByUserId, token: cancellationToken).ConfigureAwait(false);
        model.AddProperties();

        return model;
    }

    /// <summary>
    /// Gets the customer's import record, creating it through the customer import command handler
    /// if the query reports it missing. Only ObjectNotFoundException triggers the creation, and
    /// other failures propagate. The result must carry a NetSuite customer id, because every
    /// NetSuite document built later uses it as entity or customer.
    /// </summary>
    private async Task<CustomerNetSuiteImportModel> GetCustomerNetSuiteImportAsync(SubscriptionModel subscription, CancellationToken cancellationToken = default)
    {
        CustomerNetSuiteImportModel customerNetSuiteImport;

        try
        {
            customerNetSuiteImport = await customerNetSuiteImportQueryHandler.HandleAsync(new CustomerNetSuiteImportGetByIdQuery { Id = subscription.Customer.Id.ToString() }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            customerNetSuiteImport = await customerNetSuiteImportCommandHandler.HandleAsync(new CustomerNetSuiteImportCommand<CustomerNetSuiteImportAddRequest>(new CustomerNetSuiteImportIdentifier { Id = subscription.Customer.Id.ToString() }, new CustomerNetSuiteImportAddRequest()), cancellationToken).ConfigureAwait(false);
        }

        if (customerNetSuiteImport.NetSuiteCustomerId == null)
        {
            // This also covers a record that was just created but did not obtain a NetSuite id.
            // The exception surfaces through ProcessAsync's catch as the stored error.
            throw new Exception($"Customer NetSuite Import {subscription.Customer.Id} is not successful and does not contain a NS Customer Id");
        }

        return customerNetSuiteImport;
    }

    /// <summary>
    /// Like the four helpers that follow, this one reloads the aggregate by the model's Id and
    /// ETag, applies a single request and saves it. Each returns the new model, which the caller
    /// must use for the next step. Passing an earlier model hands LoadAsync an out-of-date ETag.
    /// </summary>
    private async Task<SubscriptionServiceCreditNetSuiteImportModel> UpdateServiceCreditBalanceAsync(SubscriptionServiceCreditNetSuiteImportModel model, decimal subscriptionCreditBalance, CancellationToken cancellationToken)
    {
        var aggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(new SubscriptionServiceCreditNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

        aggregateWithMetadata.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportUpdateServiceCreditBalanceRequest { ServiceCreditBalance = subscriptionCreditBalance });

        model = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, token: cancellationToken).ConfigureAwait(false);
        model.AddProperties();

        return model;
    }

    private async Task<SubscriptionServiceCreditNetSuiteImportModel> AddCreditNoteImportAsync(SubscriptionServiceCreditNetSuiteImportModel model, CreditNoteModel creditNote, CreditNoteImportCustomerPaymentInputModel creditNoteImportCustomerPaymentInputModel, CancellationToken cancellationToken)
    {
        var aggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(new SubscriptionServiceCreditNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

        // The credit note's Uid is what GetAllSubscriptionCreditNotesToBeImported compares against
        // on later runs to skip notes that are already imported.
        aggregateWithMetadata.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportAddCreditNoteImportRequest { CreditNoteId = creditNote.Uid, CreditNoteImportCustomerPaymentInput = creditNoteImportCustomerPaymentInputModel });

        model = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, token: cancellationToken).ConfigureAwait(false);
        model.AddProperties();

        return model;
    }

    private async Task<SubscriptionServiceCreditNetSuiteImportModel> AddServiceCreditImportAsync(SubscriptionServiceCreditNetSuiteImportModel model, string netSuiteCreditMemoId, CancellationToken cancellationToken)
    {
        var aggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(new SubscriptionServiceCreditNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

        // Records the id of a credit memo created by CreateNetSuiteCreditMemoAsync. Only the id is
        // kept, not the amount.
        aggregateWithMetadata.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportAddServiceCreditImportRequest { NetSuiteCreditMemoId = netSuiteCreditMemoId });

        model = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, token: cancellationToken).ConfigureAwait(false);
        model.AddProperties();

        return model;
    }

    /// <summary>
    /// Every credit memo, invoice credit and customer refund call in ProcessAsync happens between
    /// this marker and the end marker. The check at the top of ProcessAsync relies on that
    /// bracketing to detect an interrupted pass.
    /// </summary>
    private async Task<SubscriptionServiceCreditNetSuiteImportModel> MarkServiceCreditImportStartedAsync(
        SubscriptionServiceCreditNetSuiteImportModel model,
        CancellationToken cancellationToken)
    {
        var aggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(new SubscriptionServiceCreditNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

        aggregateWithMetadata.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportServiceCreditImportStartRequest());

        model = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, token: cancellationToken).ConfigureAwait(false);
        model.AddProperties();

        return model;
    }

    /// <summary>
    /// Closes the bracket opened by MarkServiceCreditImportStartedAsync. It is reached only if
    /// every NetSuite call in the branch succeeded.
    /// </summary>
    private async Task<SubscriptionServiceCreditNetSuiteImportModel> MarkServiceCreditImportEndedAsync(SubscriptionServiceCreditNetSuiteImportModel model, CancellationToken cancellationToken)
    {
        var aggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(new SubscriptionServiceCreditNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);

        aggregateWithMetadata.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportServiceCreditImportEndRequest());

        model = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, token: cancellationToken).ConfigureAwait(false);
        model.AddProperties();

        return model;
    }

    /// <summary>
    /// Returns the notes that have no recorded import. When CreditNoteImports is null, the full
    /// list comes back in the order it was fetched. Otherwise the filtered notes are sorted by
    /// SequenceNumber.
    /// </summary>
    private List<CreditNoteModel> GetAllSubscriptionCreditNotesToBeImported(List<CreditNoteModel> subscriptionCreditNotes, SubscriptionServiceCreditNetSuiteImportModel model)
    {
        var importedCreditNotes = model.CreditNoteImports?.Select(a => a.CreditNoteId).ToList();

        if (importedCreditNotes == null)
        {
            return subscriptionCreditNotes;
        }

        return subscriptionCreditNotes.Where(n => !importedCreditNotes.Contains(n.Uid)).OrderBy(item => item.SequenceNumber).ToList();
    }

    /// <summary>
    /// Collects all credit notes for the subscription, 200 per page, with applications, discounts,
    /// taxes, line items and refunds included. It keeps requesting pages until the returned
    /// continuation token is null. Pages with null or empty Items are skipped. The subscription id
    /// string must parse as a long.
    /// </summary>
    private async Task<List<CreditNoteModel>> GetAllSubscriptionCreditNotesAsync(string subscriptionId, CancellationToken cancellationToken)
    {
        string? continuationToken = null;

        var creditNotes = new List<CreditNoteModel>();

        while (true)
        {
            var creditNotesResult = await creditNoteWebClient.HandleAsync(new CreditNoteGetAllQuery
            {
                PageParameters = new PageParametersModel { MaxItemCount = 200, ContinuationToken = continuationToken },
                SubscriptionId = long.Parse(subscriptionId),
                Applications = true,
                Discounts = true,
                Taxes = true,
                LineItems = true,
                Refunds = true
            }).ConfigureAwait(false);

            if (creditNotesResult.Items != null && creditNotesResult.Items.Any())
            {
                creditNotes.AddRange(creditNotesResult.Items);
            }

            if (creditNotesResult.ContinuationToken == null)
            {
                break;
            }

            continuationToken = creditNotesResult.ContinuationToken;
        }

        return creditNotes;
    }

    /// <summary>
    /// Creates a single-line NetSuite credit memo for the given amount and reads it back by id to
    /// return the full model. The line item comes from the cached mapping for the subscription's
    /// product, and the amount is converted from decimal to double. The memo is tagged with the
    /// subscription id in Custbody_chargify_sub_id. That tag is what
    /// GetAllAvailableNetSuiteCreditMemosForCustomerAsync filters on, so memos created here are the
    /// ones later applied to invoices and refunds.
    /// </summary>
    private async Task<CreditMemoModel> CreateNetSuiteCreditMemoAsync(SubscriptionModel subscription, decimal amount, CustomerNetSuiteImportModel customerNetSuiteImport, CancellationToken cancellationToken)
    {
        var creditMemoImportItemMapping = await invoiceNetSuiteImportQueryHandler.HandleAsync(new InvoiceNetSuiteImportCreditMemoItemMappingGetAllFromCacheQuery()).ConfigureAwait(false);

        var itemMappingModel = GetItemMapping(subscription.Product.Id, creditMemoImportItemMapping);

        var createRequest = new CreditMemoCreateRequest
        {
            CreditMemo = new CreditMemoModel
            {
                Entity = new CustomerModel { Id = customerNetSuiteImport.NetSuiteCustomerId },
                TranDate = DateTime.UtcNow,
                Item = new List<CreditMemoItemElementModel> { new() { Item = new NsResourceModel { Id = itemMappingModel.NetSuiteItemId.ToString() }, Amount = decimal.ToDouble(amount) } },
                Location = new NsResourceModel { Id = "2" },
                Currency = NetSuiteCurrencyConverter.GetNetSuiteCurrency(subscription.Currency),
                Custbody_chargify_sub_id = subscription.Id.ToString()
            }
        };

        // The create call returns only an identifier. The memo is then fetched so that the caller
        // receives the stored record.
        var creditMemoIdentifier = await netSuiteCreditMemoWebClient.HandleAsync(new CreditMemoCommand<CreditMemoCreateRequest>(new CreditMemoIdentifier(), createRequest)).ConfigureAwait(false);

        return await netSuiteCreditMemoWebClient.HandleAsync(new CreditMemoGetByIdQuery { Id = creditMemoIdentifier.Id }).ConfigureAwait(false);
    }

    /// <summary>
    /// Picks the one mapping for the product. A null product id or no matching mapping throws
    /// ObjectNotFoundException. Two mappings for the same product make SingleOrDefault throw
    /// InvalidOperationException.
    /// </summary>
    private InvoiceNetSuiteImportCreditMemoItemMappingModel GetItemMapping(long? chargifyProductId, IEnumerable<InvoiceNetSuiteImportCreditMemoItemMappingModel> itemMappings)
    {
        if (!chargifyProductId.HasValue)
        {
            throw new ObjectNotFoundException($"Cannot find a credit memo item mapping if chargifyProductId is null");
        }

        var itemMapping = itemMappings.SingleOrDefault(m => m.ChargifyProductId == chargifyProductId.Value);

        if (itemMapping == null)
        {
            throw new ObjectNotFoundException($"Cannot find a credit memo item mapping with the chargifyProductId {chargifyProductId}");
        }

        return itemMapping;
    }

    /// <summary>
    /// Applies one credit note's credit to its NetSuite invoice by using up unused credit memos of
    /// this subscription. Only the note's first application is considered. It returns null, without
    /// touching NetSuite invoices, when there is no application, the first application has no
    /// invoice Uid, or its applied amount is zero.
    /// </summary>
    private async Task<CreditNoteImportCustomerPaymentInputModel?> AddNetSuiteInvoiceCreditsAsync(SubscriptionModel subscription, CreditNoteModel creditNote, CustomerNetSuiteImportModel customerNetSuiteImport, CancellationToken cancellationToken)
    {
        if (creditNote.Applications == null || !creditNote.Applications.Any() || creditNote.Applications.First().InvoiceUid == null)
        {
            return null;
        }

        InvoiceNetSuiteImportModel invoiceNetSuiteImport = null;
        var invoiceId = creditNote.Applications.First().InvoiceUid;
        // The subscription's first invoice is looked up for every note, before the product check.
        // A subscription with no invoices therefore fails here with ObjectNotFoundException, even
        // when it is not a payment plan.
        var firstChargifyInvoice = await GetFirstChargifyInvoiceForSubscriptionAsync(subscription.Id).ConfigureAwait(false);
        var isChargifyInvoiceTheFirstOne = invoiceId == firstChargifyInvoice.Uid;

        // If Product ID Matches Payment Plan Product And Frist Invoice of Payment Plan Subscription
        if (subscription.Product.Id == long.Parse(commonConfiguration.ChargifyPaymentPlanProductId) && isChargifyInvoiceTheFirstOne)
        {
            // For the first invoice of a payment plan subscription, the credit is redirected to
            // the first invoice of the linked product subscription. An empty link fails the pass.
            var productSubscriptionId = (await paymentPlanQueryHandler.HandleAsync( new PaymentPlanGetByIdQuery { Id = subscription.Id.ToString() }, cancellationToken).ConfigureAwait(false)).ProductSubscriptionId;
            if (!string.IsNullOrEmpty(productSubscriptionId))
            {
                var productSubscriptionFirstChargifyInvoice = await GetFirstChargifyInvoiceForSubscriptionAsync(long.Parse(productSubscriptionId)).ConfigureAwait(false);
                invoiceId = productSubscriptionFirstChargifyInvoice.Uid;
            }
            else
            {
                throw new Exception($"Product Subscription Id not found on Payment Plan Subscription {subscription.Id}");
            }
        }

        // The invoice import is looked up, or created if it does not exist yet. Only
        // ObjectNotFoundException triggers the creation.
        try
        {
            invoiceNetSuiteImport = await invoiceNetSuiteImportQueryHandler.HandleAsync(new InvoiceNetSuiteImportGetByIdQuery { Id = invoiceId }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            invoiceNetSuiteImport = await invoiceNetSuiteImportCommandHandler.HandleAsync(new InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportAddRequest>(new InvoiceNetSuiteImportIdentifier { Id = invoiceId }, new InvoiceNetSuiteImportAddRequest()), cancellationToken).ConfigureAwait(false);
        }

        // A missing NetSuite invoice id stops the pass. Any notes already recorded in this pass
        // stay recorded.
        if (invoiceNetSuiteImport.NetSuiteInvoiceId == null)
        {
            throw new Exception($"Invoice NetSuite Import for Invoice {invoiceId} associated with Credit Note {creditNote.Uid} is not successful and does not contain a NS Invoice Id");
        }

        var netSuiteCreditMemos = await GetAllAvailableNetSuiteCreditMemosForCustomerAsync(customerNetSuiteImport.NetSuiteCustomerId, subscription.Id.ToString(), cancellationToken).ConfigureAwait(false);

        // The zero check comes after the invoice import lookup. A zero amount can still leave a
        // newly created invoice import behind, even though nothing is applied.
        var remainingCreditAmount = creditNote.Applications.First().AppliedAmount;

        if (remainingCreditAmount == decimal.Zero)
        {
            return null;
        }

        var creditMemosToApply = new List<InvoiceNetSuiteImportCreditMemoApplyModel>();

        // Memos are consumed in order until the amount is covered. Example: need 100, memos with
        // 60 and 70 unused gives 60 from the first, leaving 40, then 40 from the second and a
        // stop. If the memos together hold less than the amount, the loop ends with the remainder
        // unapplied, and the request carries only what was found.
        foreach (var creditMemo in netSuiteCreditMemos)
        {
            if ((decimal)creditMemo.ForeignPaymentAmountUnUsed >= remainingCreditAmount)
            {
                creditMemosToApply.Add(new InvoiceNetSuiteImportCreditMemoApplyModel { CreditMemoId = creditMemo.Id, Amount = remainingCreditAmount });
                break;
            }
            else
            {
                creditMemosToApply.Add(new InvoiceNetSuiteImportCreditMemoApplyModel { CreditMemoId = creditMemo.Id, Amount = (decimal)creditMemo.ForeignPaymentAmountUnUsed! });
                
                remainingCreditAmount -= (decimal)creditMemo.ForeignPaymentAmountUnUsed;

                if (remainingCreditAmount == decimal.Zero)
                {
                    break;
                }
            }
        }

        // Amounts are converted from decimal to double for the NetSuite request.
        var invoiceApplyCreditRequest = new InvoiceApplyCreditRequest
        {
            InvoiceId = invoiceNetSuiteImport.NetSuiteInvoiceId,
            CustomerId = customerNetSuiteImport.NetSuiteCustomerId,
            CreditMemos = creditMemosToApply.Select(cm => new InvoiceCreditMemoApplyRequest { CreditMemoId = cm.CreditMemoId, Amount = Convert.ToDouble(cm.Amount) }).ToList()
        };

        var invoiceApplyCreditResponseModel = await netSuiteInvoiceWebClient.HandleAsync(new InvoiceCommand<InvoiceApplyCreditRequest>(null, invoiceApplyCreditRequest), cancellationToken).ConfigureAwait(false);

        // The recorded memo amounts come from NetSuite's response. The invoice's AmountApplied is
        // the note's applied amount, not the sum of the memo amounts.
        var creditNoteImportCustomerPaymentInputModel = new CreditNoteImportCustomerPaymentInputModel
        {
            CreditMemos = invoiceApplyCreditResponseModel.AppliedCreditMemos.Select(cm => new CreditNoteImportCreditMemoInputModel { CreditMemoId = cm.CreditMemoId, AmountApplied = Convert.ToDecimal(cm.Amount) }).ToList(),
            Invoice = new CreditNoteImportInvoiceInputModel { InvoiceId = invoiceApplyCreditResponseModel.InvoiceId, AmountApplied = creditNote.Applications.First().AppliedAmount }
        };

        return creditNoteImportCustomerPaymentInputModel;
    }
    
    /// <summary>
    /// Refunds a credit note's refunded amount out of this subscription's unused credit memos as
    /// one NetSuite customer refund. The invoice is resolved and the import checked the same way as
    /// in AddNetSuiteInvoiceCreditsAsync. The amount is the first refund's AppliedAmount, and a
    /// zero amount returns null before the refund is created.
    /// </summary>
    private async Task<CreditNoteImportCustomerPaymentInputModel?> CreateNetSuiteCustomerRefundAndApplyToCreditMemoAsync(SubscriptionModel subscription, CreditNoteModel creditNote, CustomerNetSuiteImportModel customerNetSuiteImport, CancellationToken cancellationToken)
    {
        if (creditNote.Applications == null || !creditNote.Applications.Any() || creditNote.Applications.First().InvoiceUid == null)
        {
            return null;
        }

        InvoiceNetSuiteImportModel invoiceNetSuiteImport = null;
        var invoiceId = creditNote.Applications.First().InvoiceUid;
        var firstChargifyInvoice = await GetFirstChargifyInvoiceForSubscriptionAsync(subscription.Id).ConfigureAwait(false);
        var isChargifyInvoiceTheFirstOne = invoiceId == firstChargifyInvoice.Uid;

        // If Product ID Matches Payment Plan Product And Frist Invoice of Payment Plan Subscription
        if (subscription.Product.Id == long.Parse(commonConfiguration.ChargifyPaymentPlanProductId) && isChargifyInvoiceTheFirstOne)
        {
            var productSubscriptionId = (await paymentPlanQueryHandler.HandleAsync( new PaymentPlanGetByIdQuery { Id = subscription.Id.ToString() }, cancellationToken).ConfigureAwait(false)).ProductSubscriptionId;
            if (!string.IsNullOrEmpty(productSubscriptionId))
            {
                var productSubscriptionFirstChargifyInvoice = await GetFirstChargifyInvoiceForSubscriptionAsync(long.Parse(productSubscriptionId)).ConfigureAwait(false);
                invoiceId = productSubscriptionFirstChargifyInvoice.Uid;
            }
            else
            {
                throw new Exception($"Product Subscription Id not found on Payment Plan Subscription {subscription.Id}");
            }
        }

        try
        {
            invoiceNetSuiteImport = await invoiceNetSuiteImportQueryHandler.HandleAsync(new InvoiceNetSuiteImportGetByIdQuery { Id = invoiceId }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            invoiceNetSuiteImport = await invoiceNetSuiteImportCommandHandler.HandleAsync(new InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportAddRequest>(new InvoiceNetSuiteImportIdentifier { Id = invoiceId }, new InvoiceNetSuiteImportAddRequest()), cancellationToken).ConfigureAwait(false);
        }

        if (invoiceNetSuiteImport.NetSuiteInvoiceId == null)
        {
            throw new Exception($"Invoice NetSuite Import for Invoice {invoiceId} associated with Credit Note {creditNote.Uid} is not successful and does not contain a NS Invoice Id");
        }

        var netSuiteCreditMemos = await GetAllAvailableNetSuiteCreditMemosForCustomerAsync(customerNetSuiteImport.NetSuiteCustomerId, subscription.Id.ToString(), cancellationToken).ConfigureAwait(false);

        // The caller only gets here when Refunds has items, so First has an element to return.
        var remainingCreditAmount = creditNote.Refunds.First().AppliedAmount;

        if (remainingCreditAmount == decimal.Zero)
        {
            return null;
        }

        var apply = new List<CustomerRefundApplyElementModel>();

        // This uses the same oldest-first greedy split as the invoice path. Each memo portion
        // becomes an applied CreditMemo line on the refund, with its amount converted to double.
        foreach (var creditMemo in netSuiteCreditMemos)
        {
            if ((decimal)creditMemo.ForeignPaymentAmountUnUsed >= remainingCreditAmount)
            {
                apply.Add(new CustomerRefundApplyElementModel { Doc = new NsResourceModel { Id = creditMemo.Id }, Type="CreditMemo", Apply=true, Amount= (double)remainingCreditAmount});
                break;
            }
            else
            {
                apply.Add(new CustomerRefundApplyElementModel { Doc = new NsResourceModel { Id = creditMemo.Id }, Type = "CreditMemo", Apply = true, Amount = (double)creditMemo.ForeignPaymentAmountUnUsed! });

                remainingCreditAmount -= (decimal)creditMemo.ForeignPaymentAmountUnUsed;

                if (remainingCreditAmount == decimal.Zero)
                {
                    break;
                }
            }
        }

        var createRequest = new CustomerRefundCreateRequest
        {
            CustomerRefund = new CustomerRefundModel
            {
                Subsidiary = new NsResourceModel{ Id="1"},
                Customer = new NsResourceModel { Id = customerNetSuiteImport.NetSuiteCustomerId },
                TranDate = creditNote.IssueDate,
                Memo = creditNote.Memo + " - " + creditNote.Uid,
                Custbody_chargify_invoice_id = invoiceNetSuiteImport.NetSuiteInvoiceId,
                Apply = apply,
                Currency = NetSuiteCurrencyConverter.GetNetSuiteCurrency(subscription.Currency)
            }
        };

        // For this one currency id, the refund also gets a fixed payment option id. Other
        // currencies are sent without a payment option.
        if (createRequest.CustomerRefund.Currency.Id=="4")
        {
            createRequest.CustomerRefund.PaymentOption = new NsResourceModel {Id="7"};
        }

        var customerRefundIdentifier = await netSuiteCustomerRefundWebClient.HandleAsync(new CustomerRefundCommand<CustomerRefundCreateRequest>(new CustomerRefundIdentifier(), createRequest), cancellationToken).ConfigureAwait(false);

        // The memo amounts recorded here are the ones sent in the request, not values read back
        // from NetSuite. The invoice entry is left empty.
        var creditNoteImportCustomerPaymentInputModel = new CreditNoteImportCustomerPaymentInputModel
        {
            CreditMemos = createRequest.CustomerRefund.Apply.Select(creditmemo => new CreditNoteImportCreditMemoInputModel { CreditMemoId = creditmemo.Doc.Id, AmountApplied = (decimal?)(creditmemo.Amount) }).ToList(),
            Refund = new CreditNoteImportCustomerRefundModel { CustomerRefundId = customerRefundIdentifier.Id},
            Invoice = new CreditNoteImportInvoiceInputModel()
        };

        return creditNoteImportCustomerPaymentInputModel;
    }

    /// <summary>
    /// Reads a single invoice from a page of one, sorted ascending by due date, so it returns the
    /// earliest-due invoice. An empty or null result throws ObjectNotFoundException.
    /// </summary>
    private async Task<InvoiceModel> GetFirstChargifyInvoiceForSubscriptionAsync(long subscriptionId)
    {
        var firstInvoice = (await invoiceWebClient.HandleAsync(new InvoiceGetAllQuery { PageParameters = new PageParametersModel { MaxItemCount = 1 }, SubscriptionId = subscriptionId, Sort = SortEnum.ASC, DateField = InvoiceDateFieldEnum.DueDate }).ConfigureAwait(false)).Items?.FirstOrDefault();

        if (firstInvoice == null)
        {
            throw new ObjectNotFoundException($"First invoice for subscription {subscriptionId} not found.");
        }

        return firstInvoice;
    }

    /// <summary>
    /// Lists the customer's credit memos that still have unused foreign-currency credit and are
    /// tagged with this subscription id, ordered oldest TranDate first. That order is why the
    /// allocation loops use up the oldest memos first. It fetches 1000 per page until the
    /// continuation token is null. All filtering beyond type and entity happens in memory after
    /// every page has been loaded.
    /// </summary>
    private async Task<List<CreditMemoSummaryModel>> GetAllAvailableNetSuiteCreditMemosForCustomerAsync(string netSuiteCustomerId, string chargifySubscriptionId, CancellationToken cancellationToken = default)
    {
        var creditMemoResults = new List<CreditMemoSummaryModel>();

        string? continuationToken = null;

        // Single quotes are doubled before the id goes into the SQL-style filter, so a'b becomes
        // a''b inside the quoted literal.
        var escapedNetSuiteCustomerId = netSuiteCustomerId?.Replace("'", "''");

        while (true)
        {
            var creditMemosResult = await netSuiteCreditMemoWebClient.HandleAsync(new CreditMemoGetAllSummariesQuery
            {
                PageParameters = new PageParametersModel {MaxItemCount = 1000, ContinuationToken = continuationToken}, SqlWhere = $"type='CustCred' and entity='{escapedNetSuiteCustomerId}'"
            }).ConfigureAwait(false);

            if (creditMemosResult.Items != null && creditMemosResult.Items.Any())
            {
                creditMemoResults.AddRange(creditMemosResult.Items);
            }

            if (creditMemosResult.ContinuationToken == null)
            {
                break;
            }

            continuationToken = creditMemosResult.ContinuationToken;
        }

        // Memos with a null or zero unused amount are dropped here. This is what makes the casts
        // of ForeignPaymentAmountUnUsed in the allocation loops work on non-null values.
        creditMemoResults = creditMemoResults.Where(item => item.ForeignPaymentAmountUnUsed != null && item.ForeignPaymentAmountUnUsed != 0 && item.Custbody_chargify_sub_id == chargifySubscriptionId).OrderBy(item => item.TranDate).ToList();

        return creditMemoResults;
    }

    private void ValidateLock(AggregateWithMetadata<SubscriptionServiceCreditNetSuiteImportAggregate> aggregateWithMetadata)
    {
        // Whether the import is locked depends on its status, the aggregate's last modified date
        // and the current UTC time. A locked import can only be re-run with Force set.
        if (aggregateWithMetadata.Aggregate.Status.GetLocked(aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow))
        {
            throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
        }
    }

    /// <summary>
    /// Applies the reset request to an existing import and saves it, without processing anything.
    /// The update is attributed to the command's user.
    /// </summary>
    public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        var oldAggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        oldAggregateWithMetadata.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest());

        var aggregate = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(oldAggregateWithMetadata, command.CreatedByUserId, token: cancellationToken).ConfigureAwait(false);
        aggregate.AddProperties();

        return aggregate;
    }

    /// <summary>
    /// Marks an existing import as completed without running ProcessAsync. Unlike the completion
    /// inside ProcessAsync, this update is attributed to the command's user.
    /// </summary>
    public async Task<SubscriptionServiceCreditNetSuiteImportModel> HandleAsync(SubscriptionServiceCreditNetSuiteImportCommand<SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        var aggregateWithMetadata = await subscriptionServiceCreditNetSuiteImportRepository.LoadAsync(new SubscriptionServiceCreditNetSuiteImportIdentifier(command.Identifier.Id, command.Identifier.ETag), cancellationToken).ConfigureAwait(false);

        aggregateWithMetadata.Aggregate.Apply(new SubscriptionServiceCreditNetSuiteImportCompletedRequest());

        var aggregate = await subscriptionServiceCreditNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, token: cancellationToken).ConfigureAwait(false);
        aggregate.AddProperties();

        return aggregate;
    }
}
