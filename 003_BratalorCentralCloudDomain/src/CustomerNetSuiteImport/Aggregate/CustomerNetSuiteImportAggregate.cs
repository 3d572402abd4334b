/*
 * Tracks one customer import run through a small status lifecycle. Creation and rerun both put it
 * in Running with a fresh UTC start time and clear the end date, the error and the NetSuite
 * customer id; both also bump the run counter in the metrics entity. While it is Running, the
 * NetSuite customer id can be set, and the run can end either as Completed, which requires that id
 * first, or as Error with an error value. Both endings stamp the end time and bump their own
 * counter. These three operations throw InvalidOperationException in any other status.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Aggregate
{
    public class CustomerNetSuiteImportAggregate : IAggregate
    {
        private string id;
        private CustomerNetSuiteImportAggregate() { }

        [Identifier("CustomerNetSuiteImports")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public DateTime CustomerLastModifiedDate { get; private set; }
        public string NetSuiteCustomerId { get; private set; }
        public ProcessStatusEnum Status { get; private set; }
        public ErrorValueObject Error { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime? EndDate { get; private set; }
        public ImportMetricsEntity Metrics { get; private set; }
    
        public CustomerNetSuiteImportAggregate(CustomerNetSuiteImportIdentifier identifier, CustomerNetSuiteImportAddForAggregateRequest request)
        {
            Id = identifier.Id;
            CustomerLastModifiedDate = request.CustomerLastModifiedDate;
            // Starts empty so that completion is refused until SetNetSuiteCustomerId has been
            // applied during this run.
            NetSuiteCustomerId = null;
            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            Metrics = new ImportMetricsEntity();
            // The creating run is counted here, through the same increment request that a rerun
            // uses.
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
        }

        /// <summary>
        /// Has no status check, so a rerun restarts the process from Running, Completed or Error
        /// alike and discards the previous id, error and end date.
        /// </summary>
        public void Apply(CustomerNetSuiteImportRerunForAggregateRequest request)
        {
            CustomerLastModifiedDate = request.CustomerLastModifiedDate;
            NetSuiteCustomerId = null;
            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
            // A forced rerun bumps both counters: first the run count, then the force run count,
            // with one increment request each.
            if (request.Force)
            {
                Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
            }
        }

        public void Apply(CustomerNetSuiteImportSetNetSuiteCustomerIdRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change NetSuiteCustomerId if it is not running.");
            }

            RequiredStringValidator.Validate(request.NetSuiteCustomerId, nameof(NetSuiteCustomerId));
            NetSuiteCustomerId = request.NetSuiteCustomerId;
        }

        public void Apply(CustomerNetSuiteImportCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            }

            if (string.IsNullOrEmpty(NetSuiteCustomerId))
            {
                throw new InvalidOperationException("Cannot mark as completed if NetSuiteCustomerId is not set.");
            }

            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }
        
        public void Apply(CustomerNetSuiteImportErrorRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark error if it is not running.");
            }

            if (request.Error == null)
            {
                throw new ArgumentNullException(nameof(Error));
            }
            
            // Both checks run before any field changes, so a request rejected by them leaves the
            // aggregate untouched.
            Status = ProcessStatusEnum.Error;
            EndDate = DateTime.UtcNow;
            Error = new ErrorValueObject(request.Error);
            Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
        }
    }
}
