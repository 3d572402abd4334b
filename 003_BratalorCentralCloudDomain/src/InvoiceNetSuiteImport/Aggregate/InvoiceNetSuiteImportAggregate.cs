/*
 * Tracks one run of importing an invoice into NetSuite, with Status moving from Running to
 * Completed or Error. A user request can move Error on to Completed, and a rerun sets any status
 * back to Running. Each accepted request has its own Apply overload. All overloads except the
 * rerun and the user completion refuse to act unless Status is Running, so IDs and imported
 * payments, refunds and credits are only recorded during a run. The constructor, rerun, both
 * completions and error each send an increment request to the shared Metrics entity. Guards run
 * before any field changes, so a rejected request leaves the aggregate as it was.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Aggregate;

public class InvoiceNetSuiteImportAggregate : IAggregate
{
    /// <summary>
    /// Backing field for Id. On an instance made by the private constructor it stays null until Id
    /// is assigned, and the getter's ! does not guard that.
    /// </summary>
    private string? id;

    #region Create Entity

    /// <summary>
    /// Builds an instance with every property at its default, including a null Metrics and Status
    /// at its enum default, without the public constructor's checks or metric increments.
    /// </summary>
    private InvoiceNetSuiteImportAggregate()
    {
    }


    /// <summary>
    /// Starts a fresh run with Status Running, StartDate set to the current UTC time, and no error
    /// or end date. It creates a new Metrics whose run count is incremented once.
    /// </summary>
    public InvoiceNetSuiteImportAggregate(
        InvoiceNetSuiteImportIdentifier identifier,
        InvoiceNetSuiteImportAddForAggregateRequest request)
    {
        // Goes through the validating Id setter, so the identifier's id must pass
        // RequiredStringValidator.
        Id = identifier.Id;
        InvoiceLastModifiedDate = request.InvoiceLastModifiedDate;
        NetSuiteSalesOrderId = null;
        Status = ProcessStatusEnum.Running;
        Error = null;
        StartDate = DateTime.UtcNow;
        EndDate = null;

        Metrics = new ImportMetricsEntity();
        Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
    }


    /// <summary>
    /// Restarts the run from any status, Completed included. Only the run fields below are reset,
    /// so IDs, Type, SubscriptionId and the payment, refund and credit lists from earlier runs are
    /// kept. For example, a rerun of an import that already has NetSuiteInvoiceId can be completed
    /// again without setting that id anew.
    /// </summary>
    public void Apply(InvoiceNetSuiteImportRerunForAggregateRequest request)
    {
        InvoiceLastModifiedDate = request.InvoiceLastModifiedDate;
        Status = ProcessStatusEnum.Running;
        Error = null;
        StartDate = DateTime.UtcNow;
        EndDate = null;

        Metrics.Apply(new ImportMetricsIncrementRunCountRequest());

        // A forced rerun raises both the run count and the force-run count.
        if (request.Force)
        {
            Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
        }
    }

    #endregion

    #region Request Handling

    public void Apply(InvoiceNetSuiteImportSetTypeAndSubscriptionIdRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot Change Type or Subscription if it is not running.");
        }

        // SubscriptionId is validated before either field is assigned, so Type and SubscriptionId
        // change together or not at all.
        RequiredStringValidator.Validate(request.SubscriptionId, nameof(SubscriptionId));
        Type = request.Type;
        SubscriptionId = request.SubscriptionId;
    }

    public void Apply(InvoiceNetSuiteImportSetNetSuiteSalesOrderIdRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot change NetSuiteSalesOrderId if it is not running.");
        }

        RequiredStringValidator.Validate(request.NetSuiteSalesOrderId, nameof(NetSuiteSalesOrderId));
        NetSuiteSalesOrderId = request.NetSuiteSalesOrderId;
    }

    public void Apply(InvoiceNetSuiteImportSetNetSuiteInvoiceIdRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot change NetSuiteInvoiceId if it is not running.");
        }

        RequiredStringValidator.Validate(request.NetSuiteInvoiceId, nameof(NetSuiteInvoiceId));
        NetSuiteInvoiceId = request.NetSuiteInvoiceId;
    }

    public void Apply(InvoiceNetSuiteImportAddPaymentImportRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot add Payment Imports if it is not running.");
        }

        RequiredStringValidator.Validate(request.ChargifyPaymentId, nameof(request.ChargifyPaymentId));
        RequiredStringValidator.Validate(request.NetSuiteCustomerPaymentId, nameof(request.NetSuiteCustomerPaymentId));

        // The list starts null and is created on the first payment, so readers of PaymentImports
        // must allow for null when nothing has been added.
        if (PaymentImports == null)
        {
            PaymentImports = new();
        }

        // Duplicates are matched on ChargifyPaymentId alone, using ordinal, case-sensitive string
        // equality. With "p1" recorded, another "p1" throws, while "P1" is added as a new entry.
        if (PaymentImports.Select(p => p.ChargifyPaymentId).ToList().Contains(request.ChargifyPaymentId))
        {
            throw new InvalidOperationException($"Chargify Payment {request.ChargifyPaymentId} is already imported");
        }

        // ImportedDateTime is stamped here in UTC rather than taken from the request.
        PaymentImports.Add(new InvoiceNetSuiteImportPaymentImportModel()
        {
            ChargifyPaymentId = request.ChargifyPaymentId,
            NetSuiteCustomerPaymentId = request.NetSuiteCustomerPaymentId,
            ImportedDateTime = DateTime.UtcNow
        });
    }

    public void Apply(InvoiceNetSuiteImportAddRefundImportRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot add Refund Imports if it is not running.");
        }

        // All four IDs must pass validation, though only ChargifyRefundTransactionId is used for
        // the duplicate check.
        RequiredStringValidator.Validate(request.ChargifyRefundTransactionId, nameof(request.ChargifyRefundTransactionId));
        RequiredStringValidator.Validate(request.NetSuiteCustomerRefundId, nameof(request.NetSuiteCustomerRefundId));
        RequiredStringValidator.Validate(request.ChargifyPaymentId, nameof(request.ChargifyPaymentId));
        RequiredStringValidator.Validate(request.NetSuiteCustomerPaymentId, nameof(request.NetSuiteCustomerPaymentId));

        if (RefundImports == null)
        {
            RefundImports = new();
        }

        // Several refunds against the same payment are allowed; only a repeated refund transaction
        // id throws.
        if (RefundImports.Select(p => p.ChargifyRefundTransactionId).ToList().Contains(request.ChargifyRefundTransactionId))
        {
            throw new InvalidOperationException($"Chargify Refund Transaction {request.ChargifyRefundTransactionId} is already imported");
        }

        RefundImports.Add(new InvoiceNetSuiteImportRefundImportModel()
        {
            ChargifyRefundTransactionId = request.ChargifyRefundTransactionId,
            NetSuiteCustomerRefundId = request.NetSuiteCustomerRefundId,
            ChargifyPaymentId = request.ChargifyPaymentId,
            NetSuiteCustomerPaymentId = request.NetSuiteCustomerPaymentId,
            ImportedDateTime = DateTime.UtcNow
        });
    }

    public void Apply(InvoiceNetSuiteImportAddCreditImportRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot add Credit Imports if it is not running.");
        }

        // Only the credit note id is validated. The number and credit id may be null and are
        // stored as given.
        RequiredStringValidator.Validate(request.ChargifyCreditNoteId, nameof(request.ChargifyCreditNoteId));

        if (CreditImports == null)
        {
            CreditImports = new();
        }

        // The credit note id is the sole duplicate key, compared with ordinal string equality as
        // for payments.
        if (CreditImports.Select(p => p.ChargifyCreditNoteId).ToList().Contains(request.ChargifyCreditNoteId))
        {
            throw new InvalidOperationException($"Chargify Credit Note {request.ChargifyCreditNoteId} is already imported");
        }

        CreditImports.Add(new InvoiceNetSuiteImportCreditImportModel()
        {
            ChargifyCreditNoteId = request.ChargifyCreditNoteId,
            ChargifyCreditNoteNumber = request.ChargifyCreditNoteNumber,
            ChargifyCreditId = request.ChargifyCreditId
        });
    }

    public void Apply(InvoiceNetSuiteImportAddProductImportRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot add Product Import information if it is not running.");
        }

        RequiredStringValidator.Validate(request.ProductImportId, nameof(request.ProductImportId));
        RequiredStringValidator.Validate(request.NetSuiteInvoiceId, nameof(request.NetSuiteInvoiceId));
        RequiredStringValidator.Validate(request.NetSuiteCustomerId, nameof(request.NetSuiteCustomerId));

        // Sets three fields together. The NetSuiteInvoiceId written here satisfies the completion
        // check just as the invoice id request would.
        ProductImportId = request.ProductImportId;
        NetSuiteCustomerId = request.NetSuiteCustomerId;
        NetSuiteInvoiceId = request.NetSuiteInvoiceId;
    }
    public void Apply(InvoiceNetSuiteImportSetNetSuiteCustomerIdRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot change NetSuiteCustomerId if it is not running.");
        }

        RequiredStringValidator.Validate(request.NetSuiteCustomerId, nameof(NetSuiteCustomerId));
        NetSuiteCustomerId = request.NetSuiteCustomerId;
    }

    public void Apply(InvoiceNetSuiteImportCompletedRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot mark as completed if it is not running.");
        }

        // A run cannot complete until NetSuiteInvoiceId is non-empty, whether it came from the
        // invoice id request or the product import request.
        if (string.IsNullOrEmpty(NetSuiteInvoiceId))
        {
            throw new InvalidOperationException("Cannot mark as completed if NetSuiteInvoiceId is not set.");
        }

        Status = ProcessStatusEnum.Completed;
        EndDate = DateTime.UtcNow;

        Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
    }

    /// <summary>
    /// Besides a rerun, this is the only way out of Error. It leaves Error in place, so the
    /// completed record still carries the failure of its run.
    /// </summary>
    public void Apply(InvoiceNetSuiteImportCompletedForUserRequest request)
    {
        if (Status != ProcessStatusEnum.Error)
        {
            throw new InvalidOperationException("User cannot mark as completed if it is not in error state.");
        }

        Status = ProcessStatusEnum.Completed;
        EndDate = DateTime.UtcNow;

        Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
    }

    public void Apply(InvoiceNetSuiteImportErrorRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot mark error if it is not running.");
        }

        // Checked before any field changes, so a null error leaves the run Running.
        if (request.Error == null)
        {
            throw new ArgumentNullException(nameof(request.Error));
        }

        Status = ProcessStatusEnum.Error;
        EndDate = DateTime.UtcNow;
        // Builds an ErrorValueObject from the request's ErrorModel.
        Error = new(request.Error);

        Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
    }

    #endregion

    #region Proerties

    /// <summary>
    /// Uses the same identifier name as InvoiceNetSuiteImportIdentifier.Id.
    /// </summary>
    [Identifier("InvoiceNetSuiteImports")]
    public string Id
    {
        get => id!;
        private set
        {
            // The value goes through RequiredStringValidator before it is stored.
            RequiredStringValidator.Validate(value, nameof(Id));
            id = value;
        }
    }

    public DateTime InvoiceLastModifiedDate { get; private set; }
    public string? NetSuiteCustomerId { get; private set; }
    public string? NetSuiteSalesOrderId { get; private set; }
    public string? NetSuiteInvoiceId { get; set; }
    public string? ProductImportId { get; set; }
    public string? SubscriptionId { get; set; }
    public InvoiceNetSuiteImportTypeEnum? Type { get; set; }

    public ProcessStatusEnum Status { get; private set; }
    public ErrorValueObject? Error { get; private set; }
    public DateTime StartDate { get; private set; }
    public DateTime? EndDate { get; private set; }

    /// <summary>
    /// Initialised to null! only for the compiler. The public constructor replaces it with a new
    /// entity, which every metric increment in the Apply methods depends on.
    /// </summary>
    public ImportMetricsEntity Metrics { get; private set; } = null!;

    public List<InvoiceNetSuiteImportPaymentImportModel>? PaymentImports { get; set; }
    public List<InvoiceNetSuiteImportRefundImportModel>? RefundImports { get; set; }
    public List<InvoiceNetSuiteImportCreditImportModel>? CreditImports { get; set; }

    #endregion
}
