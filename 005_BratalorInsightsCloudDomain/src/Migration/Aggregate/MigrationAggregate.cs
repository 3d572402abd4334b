/*
 * Holds one migration's settings and lifecycle state. The constructor copies the create request
 * and starts the migration in Waiting. Each Apply overload checks the current State before
 * changing anything. The normal path is Waiting, then Running through the migrate request, then
 * Completed. Cancel moves Waiting or Running to Canceling, while the canceled and error requests
 * can also end the migration from earlier states. Log entries are accepted only while Running. Any
 * Apply called in a state it does not allow throws InvalidOperationException before touching a
 * field, so the aggregate is left as it was.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Migration.Commands;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Migration.Models;

namespace Bratalor.Insights.Cloud.Domain.Migration.Aggregate
{
    public class MigrationAggregate: IAggregate
    {
        [Identifier("Migrations")]
        public string Id { get; private set; }

        private MigrationAggregate() {}

        public MigrationAggregate(MigrationIdentifier identifier, MigrationCreateRequest request)
        {
            Id = identifier.Id;
            this.State = MigrationStateEnum.Waiting;
            // The id lists are stored as the same references the request holds, not copies, so
            // later changes to those collections by the caller show through here.
            this.DistributorIds = request.DistributorIds;          
            this.VirtualItemLibraryIds = request.VirtualItemLibraryIds;
            this.CollectionLibraryIds = request.CollectionLibraryIds;
            this.VirtualItems = request.VirtualItems;
            this.Collections = request.Collections;
            this.ReplaceCollectionIds = request.ReplaceCollectionIds;
            this.RootLibraryItemId = request.RootLibraryItemId;
        }
        public string Error {get; private set;}
        public MigrationStateEnum State {get; private set;}
        /// <summary>
        /// Log stays null until the first entry is applied; readers must handle null as well as
        /// empty.
        /// </summary>
        public IEnumerable<string> Log {get; private set;}
        public IEnumerable<string> DistributorIds { get; private set; }
        public IEnumerable<string> VirtualItemLibraryIds { get; private set; }
        public IEnumerable<string> CollectionLibraryIds {get; private set;}
        public bool VirtualItems {get; set;}
        public bool Collections {get; set;}
        public bool ReplaceCollectionIds {get;set;}
        public string RootLibraryItemId {get;set;}
        public DateTime? CancelRequestedDate {get; private set;}

        public DateTime? RunDate {get; private set;}

        public void Apply(MigrationCreateLogEntryRequest request)
        {
            if(this.State != MigrationStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot create log entry unless the migration state is running");
            }
            // Builds a new list from the old entries plus the new one and swaps it in, rather than
            // appending in place. An enumerable read from Log earlier therefore keeps its old
            // contents.
            var newLog = this.Log == null ? new List<string>() : new List<string>(this.Log);
            newLog.Add(request.Text);
            this.Log = newLog;
        }

        public void Apply(MigrationMigrateRequest request)
        {
            if(this.State != MigrationStateEnum.Waiting)
            {
                throw new InvalidOperationException("Cannot migrate unless the migration state is waiting");
            }
            this.State = MigrationStateEnum.Running;
            // RunDate records the UTC moment the migration moved from Waiting to Running.
            this.RunDate = DateTime.UtcNow;
        }

        public void Apply(MigrationCancelRequest request)
        {
            if(this.State != MigrationStateEnum.Running && this.State != MigrationStateEnum.Waiting)
            {
                throw new InvalidOperationException("Cannot cancel unless it is in the 'Running' or 'Waiting' state");
            }
            // Canceling only marks a request. Work still in progress sees this state, for example
            // when the migrator's next log write throws OperationCanceledException, and must then
            // stop on its own.
            this.State = MigrationStateEnum.Canceling;
            this.CancelRequestedDate = DateTime.UtcNow;
        }

        public void Apply(MigrationCanceledRequest request)
        {
            // Canceled is accepted from Canceling, Running or Waiting, so a migration can be
            // marked canceled without first passing through Canceling.
            if(this.State != MigrationStateEnum.Canceling && this.State != MigrationStateEnum.Running && this.State != MigrationStateEnum.Waiting)
            {
                throw new InvalidOperationException("Cannot change state to canceled unless it is in the 'Running' or Cancelling state");
            }
            this.State = MigrationStateEnum.Canceled;
        }

        public void Apply(MigrationMarkCompletedRequest request)
        {
            if(this.State != MigrationStateEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark completed unless the migration state is running");
            }

            this.State = MigrationStateEnum.Completed;
        }

        /// <summary>
        /// Being internal, this can only be applied from inside this assembly. It accepts Running,
        /// Waiting or Canceling and keeps the request's message in Error.
        /// </summary>
        internal void Apply(MigrationMarkErrorRequest request)
        {
            if(this.State != MigrationStateEnum.Running && this.State != MigrationStateEnum.Waiting && this.State != MigrationStateEnum.Canceling)
            {
                throw new InvalidOperationException("Error not be mark unless the migration state is running");
            }
            this.State = MigrationStateEnum.Error;
            this.Error = request.Error;
        }
    }
}
