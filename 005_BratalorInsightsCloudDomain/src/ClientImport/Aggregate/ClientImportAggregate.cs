/*
 * Tracks one client-import run as an aggregate. It is created in the Running state, moved to
 * Completed or Error by run requests, and restarted by a start-update request that resets timing
 * and retry and clears the error. RunDate marks when the current run began, and UpdateDuration
 * recomputes Duration as the UTC time elapsed since then, so each change to the customer id,
 * contact or run state refreshes it. Retry may only be set while the run is in Error. The private
 * constructor is marked for Json.NET to use when it rebuilds an instance.
 */
using System;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Run.Commands.Requests;
using ZettaVision.CloudCore.Domain.Run.Models;
using Bratalor.Insights.Cloud.Domain.ClientImport.Commands;
using Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Aggregate
{
    public class ClientImportAggregate : IAggregate
    {
        private string id;

        [JsonConstructor]
        private ClientImportAggregate() { }

        /// <summary>
        /// A new run starts as Running with zero duration and Retry off, and Error stays null.
        /// </summary>
        public ClientImportAggregate(ClientImportIdentifier identifier, ClientImportAddRequest request)
        {
            this.Id = identifier.Id;

            this.State = RunStateEnum.Running;

            this.SourceETag = request.SourceETag;
            this.RunDate = DateTime.UtcNow;
            this.Duration = TimeSpan.Zero;
            this.Retry = false;
        }

        /// <summary>
        /// Restarts the run in place by resetting state, timing and retry and clearing any previous
        /// error, so a failed run can run again under the same id.
        /// </summary>
        public void Apply(ClientImportStartUpdateRequest request)
        {
            this.State = RunStateEnum.Running;
            this.SourceETag = request.SourceETag;
            this.RunDate = DateTime.UtcNow;
            this.Duration = TimeSpan.Zero;
            this.Retry = false;

            this.Error = null;
        }

        public void Apply(ClientImportChangeNetSuiteCustomerIdRequest request)
        {
            // The customer id is validated before the field is assigned or the duration changes.
            RequiredStringValidator.Validate(request.NetSuiteCustomerId, nameof(request.NetSuiteCustomerId));

            this.NetSuiteCustomerId = request.NetSuiteCustomerId;
            this.UpdateDuration();
        }

        public void Apply(ClientImportChangePrimaryContactIdRequest request)
        {
            this.PrimaryContactId = request.PrimaryContactId;
            this.UpdateDuration();
        }

        /// <summary>
        /// Completion keeps any earlier Error value; only a start-update clears it.
        /// </summary>
        public void Apply(RunCompletedRequest request)
        {
            this.State = RunStateEnum.Completed;
            this.UpdateDuration();
        }

        public void Apply(RunErrorRequest request)
        {
            this.State = RunStateEnum.Error;
            this.Error = request.Error;

            this.UpdateDuration();
        }

        public void Apply(ClientImportChangeRetryRequest request)
        {
            // After a RunErrorRequest the state is Error and Retry can be set; in Running or
            // Completed this throws and nothing changes. Duration is not refreshed here.
            if (this.State != RunStateEnum.Error)
            {
                throw new InvalidOperationException("Retry can only be change when state is Error");
            }
            this.Retry = request.Retry;
        }

        [Identifier("ClientImports")]
        public string Id
        {
            get
            {
                return this.id;
            }

            // Every assignment goes through the validator, so an empty id from the identifier
            // fails construction.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                this.id = value;
            }
        }

        /// <summary>
        /// Example: a RunDate of 10:00:00 and a call at 10:02:30 give a Duration of 2 minutes 30
        /// seconds.
        /// </summary>
        protected void UpdateDuration()
        {
            this.Duration = DateTime.UtcNow - this.RunDate;
        }

        public DateTime RunDate { get; set; }

        public TimeSpan Duration { get; set; }

        public string SourceETag { get; private set; }

        public string Error { get; private set; }

        public RunStateEnum State { get; private set; }

        public bool Retry { get; private set; }

        public string NetSuiteCustomerId { get; private set; }

        public string PrimaryContactId { get; private set; }
    }
}
