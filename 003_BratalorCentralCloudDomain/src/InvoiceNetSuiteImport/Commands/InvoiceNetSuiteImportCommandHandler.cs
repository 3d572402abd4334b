/*
 * Drives the copy of one billing invoice into NetSuite as a stored import aggregate that advances
 * step by step. Add and Rerun each read the invoice, write the aggregate, then call ProcessAsync.
 * ProcessAsync saves every step through ApplyAsync, so each write starts from the version the
 * previous save returned. The type, subscription and customer are recorded first. Payments then
 * need a NetSuite invoice id, which comes either from this import or from the product import of a
 * payment plan. RefreshCaches clears exactly the keys in CacheKeys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Exceptions;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Queries;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Invoice.Queries;
using Bratalor.Chargify.Domain.Subscription.Queries;
using Bratalor.NetSuite2.Domain.Common.Models;
using Bratalor.NetSuite2.Domain.CustomerPayment;
using Bratalor.NetSuite2.Domain.CustomerPayment.Models;
using Bratalor.NetSuite2.Domain.Invoice.Commands;
using Bratalor.NetSuite2.Domain.Invoice.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using NetSuiteInvoiceModel = Bratalor.NetSuite2.Domain.Invoice.Models.InvoiceRecordModel;
using NetSuiteInvoiceItemElementModel = Bratalor.NetSuite2.Domain.Invoice.Models.InvoiceRecordItemElementModel;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;

/// <summary>
/// Copies one billing invoice (the identifier is its uid) into NetSuite: its type and subscription, the NetSuite
/// customer (through the customer NetSuite import), a NetSuite invoice of its mapped line items (a payment plan's
/// invoice goes against the invoice of the plan's product subscription instead), then each payment not yet copied.
/// A failure is stored on the import as its error, not thrown.
/// </summary>
public class InvoiceNetSuiteImportCommandHandler(
        IInvoiceNetSuiteImportRepository invoiceNetSuiteImportRepository,
        IInvoiceNetSuiteImportQueryHandler invoiceNetSuiteImportQueryHandler,
        ICustomerNetSuiteImportQueryHandler customerNetSuiteImportQueryHandler,
        ICustomerNetSuiteImportCommandHandler customerNetSuiteImportCommandHandler,
        Chargify.Domain.Invoice.IInvoiceWebClient invoiceWebClient,
        Chargify.Domain.Subscription.ISubscriptionWebClient subscriptionWebClient,
        IPaymentPlanQueryHandler paymentPlanQueryHandler,
        ICommonConfiguration commonConfiguration,
        ICache cache,
        NetSuite2.Domain.Invoice.IInvoiceWebClient netSuiteInvoiceWebClient,
        ICustomerPaymentWebClient netSuiteCustomerPaymentWebClient)
    : IInvoiceNetSuiteImportCommandHandler
{
    /// <summary>
    /// These are the keys the refresh-caches command removes; an entry cached under any other key
    /// survives that command.
    /// </summary>
    private static readonly string[] CacheKeys =
    {
        "invoicenetsuiteimports.itemmappings", "invoicenetsuiteimports.shippingmethodmappings", "physicalproductsonlyproductid",
        "invoicenetsuiteimports.locationmappings", "invoicenetsuiteimports.classsoftwareproductmappings",
        "invoicenetsuiteimports.classphysicalproductmappings", "invoicenetsuiteimports.creditmemoitemmappings",
        "invoicenetsuiteimports.chargifyproductcomponentmappings"
    };

    /// <summary>
    /// The new import is keyed by the invoice uid and stamped with the invoice's UpdatedAt. The
    /// orchestration later compares that stamp with the invoice to decide whether to rerun.
    /// </summary>
    public async Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        // Only the id is validated, because an add has no ETag yet, unlike rerun and
        // completed-for-user.
        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        // The invoice is read first, so an unknown invoice stores nothing.
        var invoice = await invoiceWebClient.HandleAsync(new InvoiceGetByIdQuery { Uid = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);

        // ProcessAsync throws unless the saved model's Status is Running, so a newly added
        // aggregate must start in that state for the import to proceed.
        var aggregate = new InvoiceNetSuiteImportAggregate(command.Identifier, new InvoiceNetSuiteImportAddForAggregateRequest { InvoiceLastModifiedDate = invoice.UpdatedAt });
        var model = await invoiceNetSuiteImportRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

        return await ProcessAsync(model, invoice, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// The invoice is read before the import is loaded, so the rerun is stamped with the invoice's
    /// current UpdatedAt.
    /// </summary>
    public async Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
        // Both id and ETag must be present; the caller's identifier is passed to LoadAsync as it
        // stands.
        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

        var invoice = await invoiceWebClient.HandleAsync(new InvoiceGetByIdQuery { Uid = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
        var aggregateWithMetadata = await invoiceNetSuiteImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

        // Force skips only the lock check.
        if (!command.Request.Force && InvoiceNetSuiteImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status, aggregateWithMetadata.AggregateInfo.LastModifiedDate, DateTime.UtcNow))
        {
            throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
        }

        // The rerun request hands the fresh UpdatedAt and Force to the aggregate. The aggregate
        // must leave the import Running, or ProcessAsync throws.
        aggregateWithMetadata.Aggregate.Apply(new InvoiceNetSuiteImportRerunForAggregateRequest { InvoiceLastModifiedDate = invoice.UpdatedAt, Force = command.Request.Force });
        var model = await invoiceNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

        return await ProcessAsync(model, invoice, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Runs synchronously: every key is removed before the completed task is returned, and the
    /// command's identifier and request are not read.
    /// </summary>
    public Task HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportRefreshCachesRequest> command, CancellationToken cancellationToken = default)
    {
        // The mappings are cached for a hundred years; removing them makes the next import read them again.
        foreach (var key in CacheKeys)
        {
            cache.Remove(key);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Applies the caller's request to the loaded aggregate and saves it. No billing or NetSuite
    /// call is made.
    /// </summary>
    public async Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportCompletedForUserRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }

        RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
        RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

        var aggregateWithMetadata = await invoiceNetSuiteImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        aggregateWithMetadata.Aggregate.Apply(command.Request);

        var model = await invoiceNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        // Derived values are filled here, as on every other model this handler returns.
        InvoiceNetSuiteImportPropertyCalculator.AddProperties(model);

        return model;
    }

    /// <summary>
    /// Each step is saved before the next one starts. An error therefore leaves the import holding
    /// all work done so far, and a rerun finds NetSuiteInvoiceId and the copied payments already
    /// set and does not create them again.
    /// </summary>
    private async Task<InvoiceNetSuiteImportModel> ProcessAsync(InvoiceNetSuiteImportModel model, InvoiceModel invoice, CancellationToken cancellationToken)
    {
        // This check sits outside the try, so an import that is not running throws to the caller
        // instead of being stored as an error.
        if (model.Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Status must be running to process");
        }

        try
        {
            // The subscription is read only for its product id, which decides the type.
            var subscription = await subscriptionWebClient.HandleAsync(new SubscriptionGetByIdQuery { Id = invoice.SubscriptionId }, cancellationToken).ConfigureAwait(false);
            var type = await GetTypeAsync(invoice, subscription.Product.Id, cancellationToken).ConfigureAwait(false);
            model = await ApplyAsync(model, a => a.Apply(new InvoiceNetSuiteImportSetTypeAndSubscriptionIdRequest { Type = type, SubscriptionId = invoice.SubscriptionId.ToString() }), cancellationToken).ConfigureAwait(false);

            // The billing customer id doubles as the id of the customer import, which
            // GetCustomerNetSuiteImportAsync creates on the spot when none exists.
            var customerNetSuiteImport = await GetCustomerNetSuiteImportAsync(invoice.CustomerId.ToString(), cancellationToken).ConfigureAwait(false);
            // The customer id is saved before any invoice work, so a later failure still leaves it
            // on the import.
            model = await ApplyAsync(model, a => a.Apply(new InvoiceNetSuiteImportSetNetSuiteCustomerIdRequest { NetSuiteCustomerId = customerNetSuiteImport.NetSuiteCustomerId }), cancellationToken).ConfigureAwait(false);

            if (type == InvoiceNetSuiteImportTypeEnum.PaymentPlan)
            {
                // A payment plan bills for the product of another subscription: its payments go against that
                // subscription's first invoice in NetSuite, which must have been imported already.
                var productImport = await GetProductInvoiceImportAsync(invoice.SubscriptionId.ToString(), cancellationToken).ConfigureAwait(false);
                // GetProductInvoiceImportAsync has already thrown if the product import has no
                // NetSuite invoice id, and the ! here relies on that.
                model = await ApplyAsync(model, a => a.Apply(new InvoiceNetSuiteImportAddProductImportRequest
                {
                    ProductImportId = productImport.Id,
                    NetSuiteInvoiceId = productImport.NetSuiteInvoiceId!,
                    NetSuiteCustomerId = customerNetSuiteImport.NetSuiteCustomerId
                }), cancellationToken).ConfigureAwait(false);
            }
            else if (model.NetSuiteInvoiceId == null)
            {
                // Reached only when no NetSuite invoice is recorded yet. A rerun after a failed
                // payment step therefore does not create a second invoice.
                var netSuiteInvoiceId = await CreateNetSuiteInvoiceAsync(invoice, customerNetSuiteImport.NetSuiteCustomerId, cancellationToken).ConfigureAwait(false);
                model = await ApplyAsync(model, a => a.Apply(new InvoiceNetSuiteImportSetNetSuiteInvoiceIdRequest { NetSuiteInvoiceId = netSuiteInvoiceId }), cancellationToken).ConfigureAwait(false);
            }

            // Payments already copied (by their billing transaction id) are not copied again on a rerun.
            var importedPaymentIds = model.PaymentImports?.Select(p => p.ChargifyPaymentId).ToList() ?? new List<string>();
            // Example: payments with transaction ids 11, 12 and 13, with "11" and "13" already
            // imported, copy only 12. Ids compare as strings, matching the ToString value saved
            // below.
            foreach (var payment in invoice.Payments.Where(p => !importedPaymentIds.Contains(p.TransactionId.ToString())))
            {
                var netSuitePaymentId = await CreateNetSuiteCustomerPaymentAsync(invoice, payment, customerNetSuiteImport.NetSuiteCustomerId, model.NetSuiteInvoiceId!, cancellationToken).ConfigureAwait(false);
                // Saved after each payment, so a failure stops the loop with the earlier payments
                // already recorded.
                model = await ApplyAsync(model, a => a.Apply(new InvoiceNetSuiteImportAddPaymentImportRequest { ChargifyPaymentId = payment.TransactionId.ToString(), NetSuiteCustomerPaymentId = netSuitePaymentId }), cancellationToken).ConfigureAwait(false);
            }

            // Completion is applied only after every step above has succeeded.
            return await ApplyAsync(model, a => a.Apply(new InvoiceNetSuiteImportCompletedRequest()), cancellationToken).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            // Any exception from the steps, including a failed save, is converted and stored, and
            // that model is returned instead of a throw. An exception from this save itself still
            // propagates.
            return await ApplyAsync(model, a => a.Apply(new InvoiceNetSuiteImportErrorRequest { Error = ExceptionToErrorConverter.Convert(exception, true) }), cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Reloads the import with the ETag of the last write, applies one change and saves it.
    /// </summary>
    private async Task<InvoiceNetSuiteImportModel> ApplyAsync(InvoiceNetSuiteImportModel model, Action<InvoiceNetSuiteImportAggregate> change, CancellationToken cancellationToken)
    {
        var aggregateWithMetadata = await invoiceNetSuiteImportRepository.LoadAsync(new InvoiceNetSuiteImportIdentifier(model.Id, model.ETag), cancellationToken).ConfigureAwait(false);
        change(aggregateWithMetadata.Aggregate);

        // The modifier of the model is reused for every step, so each step is recorded under the
        // user of the previous save.
        model = await invoiceNetSuiteImportRepository.UpdateAsync(aggregateWithMetadata, model.AggregateInfo.LastModifiedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        InvoiceNetSuiteImportPropertyCalculator.AddProperties(model);

        return model;
    }

    /// <summary>
    /// The order matters: the configured payment plan product comes first, then the
    /// physical-products product, and only then the first-invoice lookup, which costs a billing
    /// call.
    /// </summary>
    private async Task<InvoiceNetSuiteImportTypeEnum> GetTypeAsync(InvoiceModel invoice, long productId, CancellationToken cancellationToken)
    {
        // long.Parse throws on a missing or non-numeric configured id; ProcessAsync stores that
        // exception as the import error.
        if (productId == long.Parse(commonConfiguration.ChargifyPaymentPlanProductId))
        {
            return InvoiceNetSuiteImportTypeEnum.PaymentPlan;
        }

        if (productId == await invoiceNetSuiteImportQueryHandler.HandleAsync(new InvoiceNetSuiteImportGetPhysicalProductsOnlyProductIdFromCacheQuery(), cancellationToken).ConfigureAwait(false))
        {
            return InvoiceNetSuiteImportTypeEnum.PhysicalProducts;
        }

        // Example: if the subscription's earliest-due invoice has this invoice's uid, the type is
        // SubscriptionInitial; any other invoice of that subscription is SubscriptionRecurring.
        return (await GetFirstInvoiceAsync(invoice.SubscriptionId, cancellationToken).ConfigureAwait(false)).Uid == invoice.Uid
            ? InvoiceNetSuiteImportTypeEnum.SubscriptionInitial
            : InvoiceNetSuiteImportTypeEnum.SubscriptionRecurring;
    }

    private async Task<InvoiceModel> GetFirstInvoiceAsync(long subscriptionId, CancellationToken cancellationToken)
    {
        // The query sorts by due date ascending with one item per page, so the first item is the
        // earliest due invoice.
        var firstInvoice = (await invoiceWebClient.HandleAsync(new InvoiceGetAllQuery
        {
            PageParameters = new PageParametersModel { MaxItemCount = 1 },
            SubscriptionId = subscriptionId,
            Sort = SortEnum.ASC,
            DateField = InvoiceDateFieldEnum.DueDate
        }, cancellationToken).ConfigureAwait(false)).Items?.FirstOrDefault();

        // A subscription with no invoices throws ObjectNotFoundException.
        return firstInvoice ?? throw new ObjectNotFoundException($"First invoice for subscription {subscriptionId} not found.");
    }

    /// <summary>
    /// Follows the payment plan to its product subscription, then that subscription's first
    /// invoice, then that invoice's own import. A break at any link throws, and ProcessAsync stores
    /// the exception as the error.
    /// </summary>
    private async Task<InvoiceNetSuiteImportModel> GetProductInvoiceImportAsync(string paymentPlanSubscriptionId, CancellationToken cancellationToken)
    {
        var paymentPlan = await paymentPlanQueryHandler.HandleAsync(new PaymentPlanGetByIdQuery { Id = paymentPlanSubscriptionId }, cancellationToken).ConfigureAwait(false);
        if (string.IsNullOrEmpty(paymentPlan.ProductSubscriptionId))
        {
            throw new InvoiceNetSuiteImportProductImportNotFoundException($"Product Subscription Id not found on Payment Plan Subscription {paymentPlanSubscriptionId}");
        }

        // long.Parse throws if the stored product subscription id is not numeric.
        var productInvoice = await GetFirstInvoiceAsync(long.Parse(paymentPlan.ProductSubscriptionId), cancellationToken).ConfigureAwait(false);

        InvoiceNetSuiteImportModel productImport;
        try
        {
            // A missing import becomes null here, so it fails the same check below as an import
            // with no NetSuite invoice.
            productImport = await invoiceNetSuiteImportQueryHandler.HandleAsync(new InvoiceNetSuiteImportGetByIdQuery { Id = productInvoice.Uid }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            productImport = null;
        }

        // With the ?. operator, both a null import and a null NetSuiteInvoiceId throw here.
        if (productImport?.NetSuiteInvoiceId == null)
        {
            throw new InvoiceNetSuiteImportFirstInvoiceImportNotFoundException($"The first invoice {productInvoice.Uid} of product subscription {paymentPlan.ProductSubscriptionId} has no NetSuite invoice yet.");
        }

        return productImport;
    }

    /// <summary>
    /// Reads the customer import, or adds one when none exists. A newly added import that did not
    /// get a NetSuite customer id still fails the check below.
    /// </summary>
    private async Task<CustomerNetSuiteImportModel> GetCustomerNetSuiteImportAsync(string customerId, CancellationToken cancellationToken)
    {
        CustomerNetSuiteImportModel customerNetSuiteImport;
        try
        {
            customerNetSuiteImport = await customerNetSuiteImportQueryHandler.HandleAsync(new CustomerNetSuiteImportGetByIdQuery { Id = customerId }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            customerNetSuiteImport = await customerNetSuiteImportCommandHandler.HandleAsync(new CustomerNetSuiteImportCommand<CustomerNetSuiteImportAddRequest>(new CustomerNetSuiteImportIdentifier { Id = customerId }, new CustomerNetSuiteImportAddRequest()), cancellationToken).ConfigureAwait(false);
        }

        if (customerNetSuiteImport.NetSuiteCustomerId == null)
        {
            throw new Exception($"Customer NetSuite Import {customerId} is not successful and does not contain a NS Customer Id");
        }

        return customerNetSuiteImport;
    }

    /// <summary>
    /// One NetSuite line per billing line, each through the item mapping of its component or product; a discount
    /// on the invoice becomes a line of the first mapped item's discount item.
    /// </summary>
    private async Task<string> CreateNetSuiteInvoiceAsync(InvoiceModel invoice, string netSuiteCustomerId, CancellationToken cancellationToken)
    {
        // Materialised once because the list is searched again for each line.
        var itemMappings = (await invoiceNetSuiteImportQueryHandler.HandleAsync(new InvoiceNetSuiteImportItemMappingGetAllFromCacheQuery(), cancellationToken).ConfigureAwait(false)).ToList();

        var lines = new List<(InvoiceNetSuiteImportItemMappingModel Mapping, LineItemModel LineItem)>();
        foreach (var lineItem in invoice.LineItems)
        {
            // Component lines match only on component id and other lines only on product id; the
            // first match wins.
            var mapping = lineItem.ComponentId != null
                ? itemMappings.FirstOrDefault(m => m.ChargifyComponentId == lineItem.ComponentId)
                : itemMappings.FirstOrDefault(m => m.ChargifyProductId == lineItem.ProductId);
            // A line with no mapping throws before anything is sent to NetSuite.
            lines.Add((mapping ?? throw new ObjectNotFoundException($"No NetSuite item mapping for line {lineItem.Title} (product {lineItem.ProductId}, component {lineItem.ComponentId})"), lineItem));
        }

        // Quantity and amount are converted from decimal to double, and each line amount is the
        // line's SubtotalAmount, before any invoice-level discount.
        var items = lines.Select(l => new NetSuiteInvoiceItemElementModel
        {
            Item = new NsResourceModel { Id = l.Mapping.NetSuiteItemId.ToString() },
            Description = l.LineItem.Title,
            Quantity = (double)l.LineItem.Quantity,
            Amount = (double)l.LineItem.SubtotalAmount
        }).ToList();

        if (invoice.DiscountAmount > 0)
        {
            // Example: lines whose mappings have discount items null, 77 and 88 use 77. A discount
            // of 5.00 then adds a line with quantity 1 and amount -5.0.
            var discountItemId = lines.Select(l => l.Mapping.NetSuiteDiscountItemId).FirstOrDefault(id => id != null)
                ?? throw new ObjectNotFoundException($"No NetSuite discount item for the discount of invoice {invoice.Uid}");
            items.Add(new NetSuiteInvoiceItemElementModel { Item = new NsResourceModel { Id = discountItemId.ToString() }, Description = "Discount", Quantity = 1, Amount = -(double)invoice.DiscountAmount });
        }

        // The identifier is sent empty; the new record's id is read from the returned identifier.
        var identifier = await netSuiteInvoiceWebClient.HandleAsync(new InvoiceCommand<InvoiceCreateRequest>(new InvoiceIdentifier(), new InvoiceCreateRequest
        {
            Invoice = new NetSuiteInvoiceModel
            {
                Entity = new NsResourceModel { Id = netSuiteCustomerId },
                TranDate = invoice.CreatedAt,
                Currency = NetSuiteCurrencyConverter.GetNetSuiteCurrency(invoice.Currency),
                Custbody_chargify_invoice_id = invoice.Uid,
                Custbody_chargify_sub_id = invoice.SubscriptionId.ToString(),
                Item = items
            }
        }), cancellationToken).ConfigureAwait(false);

        return identifier.Id;
    }

    /// <summary>
    /// Both the payment total and the amount applied to the invoice are the payment's
    /// AppliedAmount, so each NetSuite payment is applied in full to that one invoice.
    /// </summary>
    private async Task<string> CreateNetSuiteCustomerPaymentAsync(InvoiceModel invoice, InvoicePaymentModel payment, string netSuiteCustomerId, string netSuiteInvoiceId, CancellationToken cancellationToken)
    {
        var identifier = await netSuiteCustomerPaymentWebClient.HandleAsync(new CustomerPaymentCommand<CustomerPaymentCreateRequest>(new CustomerPaymentIdentifier(), new CustomerPaymentCreateRequest
        {
            CustomerPayment = new CustomerPaymentModel
            {
                Customer = new NsResourceModel { Id = netSuiteCustomerId },
                Currency = NetSuiteCurrencyConverter.GetNetSuiteCurrency(invoice.Currency),
                TranDate = payment.TransactionTime,
                Payment = (double)payment.AppliedAmount,
                Memo = payment.Memo,
                Custbody_chargify_payment_id = payment.TransactionId.ToString(),
                Apply = new List<CustomerPaymentApplyElementModel> { new() { Doc = new NsResourceModel { Id = netSuiteInvoiceId }, Amount = (double)payment.AppliedAmount, Apply = true } }
            }
        }), cancellationToken).ConfigureAwait(false);

        return identifier.Id;
    }
}
