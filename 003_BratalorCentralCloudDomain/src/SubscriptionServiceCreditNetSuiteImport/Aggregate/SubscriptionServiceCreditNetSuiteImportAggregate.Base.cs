/*
 * Holds the state of one subscription's service credit import run and changes it only through
 * Apply overloads, one per request type. The constructor and the rerun request put the run into
 * Running. The add, balance, start, end, completed and error requests throw
 * InvalidOperationException unless it is Running; the user completion works only from Error, and
 * the time reset works in any status. Each new run, forced rerun, completion and error is counted
 * in Metrics, and EndDate is set whenever the run leaves Running. The import lists and the balance
 * history are created on first use and kept across reruns.
 */
using System;
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Aggregate
{
    public class SubscriptionServiceCreditNetSuiteImportAggregate : IAggregate
    {
        private string id;
        [Identifier("SubscriptionServiceCreditNetSuiteImports")]
        public string Id
        {
         get { return id; }
            // Every assignment, including the constructor's, goes through RequiredStringValidator,
            // so the public constructor cannot build an aggregate whose Id fails that check.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }
        public DateTime SubscriptionLastModifiedDate { get; private set; } = default;
        /// <summary>
        /// Holds only the latest balance; earlier values are kept in the history list below.
        /// </summary>
        public decimal SubscriptionServiceCreditBalance { get; private set; }	 
        /// <summary>
        /// Stays null until the first balance update creates it.
        /// </summary>
        public List<decimal> SubscriptionServiceCreditBalanceHistory { get; set; }	 
        public ProcessStatusEnum Status { get; private set; }	
        public ErrorValueObject Error { get; private set; } = default;	
        public DateTime StartDate { get; private set; } = default;	
        /// <summary>
        /// Null while Running; completion, user completion and Error set it, and the property
        /// calculator relies on that when it works out Duration for a finished run.
        /// </summary>
        public DateTime? EndDate { get; private set; } = default;	
        public ImportMetricsEntity Metrics { get; private set; }	
        public List<ServiceCreditImportModel> ServiceCreditImports { get; set; } = default;	
        public List<CreditNoteImportModel> CreditNoteImports { get; set; } = default;
        /// <summary>
        /// Set by the start and end requests and cleared by completion, user completion and the
        /// reset request; error and rerun leave both values as they are.
        /// </summary>
        public DateTime? ImportStarted { get; set; } = default;
        public DateTime? ImportEnded { get; set; } = default;
        public string SubscriptionCurrency { get; set; } = default;
        /// <summary>
        /// Only a rerun sets this; the constructor leaves it false.
        /// </summary>
        public bool RunOnlyCreditNoteImport { get; set; } = default;

        /// <summary>
        /// Private, so outside code can only create a new import through the public constructor,
        /// which validates the Id and starts the run.
        /// </summary>
        private SubscriptionServiceCreditNetSuiteImportAggregate()
        {
        }
        public SubscriptionServiceCreditNetSuiteImportAggregate(SubscriptionServiceCreditNetSuiteImportIdentifier identifier, SubscriptionServiceCreditNetSuiteImportAddForAggregateRequest request)
        {
            Id = identifier.Id;
            SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
            SubscriptionCurrency = request.SubscriptionCurrency;
            Status = ProcessStatusEnum.Running;
            Error = default;
            StartDate = DateTime.UtcNow;
            EndDate = default;
            SubscriptionServiceCreditBalance = decimal.Zero;
            
            // Each aggregate gets its own metrics entity, and the first run is counted at once.
            Metrics = new ImportMetricsEntity();
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
        }

        /// <summary>
        /// Accepted in any status, including Running, with no check; it restarts the clock and
        /// clears the error but keeps the import lists, balance, history and import times. Example:
        /// an import in Error rerun with Force gets its run count and its force-run count each
        /// raised by one and returns to Running.
        /// </summary>
        public void Apply(SubscriptionServiceCreditNetSuiteImportRerunForAggregateRequest request)
        {
            SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
            Status = ProcessStatusEnum.Running;
            Error = default;
            StartDate = DateTime.UtcNow;
            EndDate = default;
            RunOnlyCreditNoteImport = request.RunOnlyCreditNoteImport;
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
            if (request.Force)
            {
                Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
            }
        }
        public void Apply(SubscriptionServiceCreditNetSuiteImportAddServiceCreditImportRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Cannot add Service Credit Imports if it is not running.");
            }

            // Checked after the status check, so a non-running import reports
            // InvalidOperationException even when the memo id is also missing.
            RequiredStringValidator.Validate(request.NetSuiteCreditMemoId, nameof(request.NetSuiteCreditMemoId));

            // Created on first add, since the property starts null.
            if (ServiceCreditImports == null)
            {
                ServiceCreditImports = new List<ServiceCreditImportModel>();
            }
            ServiceCreditImports.Add(new ServiceCreditImportModel()
            {
                NetSuiteCreditMemoId = request.NetSuiteCreditMemoId,
                ImportedDateTime = DateTime.UtcNow
            });
        }	
        public void Apply(SubscriptionServiceCreditNetSuiteImportUpdateServiceCreditBalanceRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Cannot update Service Credit Balance if it is not running.");
            }

            // Sets the current balance and appends it to the history, so after updates of 50 and
            // then 20 the balance is 20 and the history holds 50 and 20 in that order.
            SubscriptionServiceCreditBalance = request.ServiceCreditBalance;
            if(SubscriptionServiceCreditBalanceHistory == default)
            {
                SubscriptionServiceCreditBalanceHistory = new List<decimal>();
            }
            SubscriptionServiceCreditBalanceHistory.Add(request.ServiceCreditBalance);
        }
        public void Apply(SubscriptionServiceCreditNetSuiteImportAddCreditNoteImportRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Cannot add Credit Note Import information if it is not running.");
            }

            if (CreditNoteImports == null)
            {
                CreditNoteImports = new List<CreditNoteImportModel>();
            }
            // There is no duplicate check, so adding the same credit note id twice gives two
            // entries.
            CreditNoteImports.Add(new CreditNoteImportModel()
            {
                CreditNoteId = request.CreditNoteId,
                CreditNoteImportCustomerPaymentInput = request.CreditNoteImportCustomerPaymentInput,
                ImportedDateTime = DateTime.UtcNow
            });
        }
        public void Apply(SubscriptionServiceCreditNetSuiteImportServiceCreditImportStartRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Cannot mark Service Credit Import as started if it is not running.");
            }
            ImportStarted = DateTime.UtcNow;
        }
        public void Apply(SubscriptionServiceCreditNetSuiteImportServiceCreditImportEndRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Cannot mark Service Credit Import as ended if it is not running.");
            }

            ImportEnded = DateTime.UtcNow;
        }	
        public void Apply(SubscriptionServiceCreditNetSuiteImportCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Cannot mark as completed if it is not running.");
            }	
            // Start and end import times are cleared on success, so a completed run shows neither.
            ImportStarted = default;
            ImportEnded = default;
            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }
        /// <summary>
        /// Requires Error rather than Running, then completes the run the same way as a normal
        /// completion while keeping the stored Error value.
        /// </summary>
        public void Apply(SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest request)
        {
            if (Status != ProcessStatusEnum.Error)
            {
                throw new InvalidOperationException($"User Cannot mark as completed if it is not in error state.");
            }
            ImportStarted = default;
            ImportEnded = default;
            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }
        public void Apply(SubscriptionServiceCreditNetSuiteImportErrorRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Cannot mark error if it is not running.");
            }

            // Runs after the status check, so a non-running import reports
            // InvalidOperationException before the null error is noticed.
            if (request.Error == null)
            {
                throw new ArgumentNullException(nameof(request.Error));
            }
            Status = ProcessStatusEnum.Error;
            EndDate = DateTime.UtcNow;
            // Wraps the request's ErrorModel; a later rerun clears it back to default.
            Error = new ErrorValueObject(request.Error);
            Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
        }
        /// <summary>
        /// Has no status check, so it clears the import times whether the run is Running, Completed
        /// or in Error.
        /// </summary>
        public void Apply(SubscriptionServiceCreditNetSuiteImportResetStartAndEndTimesRequest request)
        {
            ImportStarted = default;
            ImportEnded = default;
        }
    }
}
