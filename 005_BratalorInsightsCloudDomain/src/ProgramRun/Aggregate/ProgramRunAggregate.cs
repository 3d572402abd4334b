using System;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate
{
    /// <summary>
    /// Program run aggregate.
    /// </summary>
    public class ProgramRunAggregate : IAggregate
    {
        private string accountId;
        private string id;
        private string clientId;
        private string programId;

        /// <summary>
        /// Parameterless constructor for materialising stored state; it starts every run unarchived
        /// and in-office before stored values are applied.
        /// </summary>
        private ProgramRunAggregate()
        {
            Archived = false;
            Remote = false;
        }

        /// <summary>
        /// Gets the account id.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId
        {
            get => accountId;
            private set
            {
                // Account id and run id must be non-empty strings, so a run can never exist
                // without both.
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        [Identifier("ProgramRuns")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// Gets the prospective client.
        /// </summary>
        public ProgramRunProspectiveClientValueObject ProspectiveClient { get; private set; }

        /// <summary>
        /// Gets the client id.
        /// </summary>
        public string ClientId
        {
            get => clientId;
            // Client id has no validation here because it may be null, for a prospective client,
            // until a client is created for the run.
            private set => clientId = value;
        }

        /// <summary>
        /// Gets the client parent id.
        /// </summary>
        public string ClientParentId { get; private set; }

        /// <summary>
        /// Gets the program id.
        /// </summary>
        public string ProgramId
        {
            get => programId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(ProgramId));
                programId = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether it is archived.
        /// </summary>
        public bool Archived { get; private set; }

        /// <summary>
        /// Gets a value indicating whether it is remote.
        /// </summary>
        public bool Remote { get; private set; }

        /// <summary>
        /// Gets the start date.
        /// </summary>
        public DateTime? StartDate { get; private set; }

        /// <summary>
        /// Gets the completed date.
        /// </summary>
        public DateTime? CompletedDate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the remote show professional products.
        /// </summary>
        public bool? RemoteShowProfessionalProducts { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramRunAggregate" /> class.
        /// </summary>
        /// <param name="identifier">Program run identifier.</param>
        /// <param name="request">Creation request.</param>
        public ProgramRunAggregate(ProgramRunIdentifier identifier, ProgramRunCreateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;

            // Exactly one way of naming the client is allowed: an existing ClientId, optionally
            // with ClientParentId, or a ProspectiveClient on a remote run.
            if (!string.IsNullOrEmpty(request.ClientId))
            {
                if (request.ProspectiveClient != null)
                    throw new InvalidOperationException("Cannot use ProspectiveClient with ClientId");

                ClientId = request.ClientId;
                ClientParentId = request.ClientParentId;
            }
            else
            {
                // A parent id alone would have no client to attach to, so it is refused before the
                // prospective-client checks.
                if (!string.IsNullOrEmpty(request.ClientParentId))
                {
                    throw new InvalidOperationException("Cannot use ClientParentId without ClientId");
                }
                else
                {
                    if (request.ProspectiveClient == null)
                        throw new InvalidOperationException("ProspectiveClient is required if ClientId is null");

                    // A prospective client can only be invited remotely, because an in-office run
                    // starts at once and needs a real client.
                    if (!request.Remote)
                        throw new InvalidOperationException("ProspectiveClient cannot only be used with remote program runs");
                }

                ProspectiveClient = request.ProspectiveClient != null
                    ? new ProgramRunProspectiveClientValueObject(request.ProspectiveClient)
                    : null;
            }

            // Program id is required, so the setter throws on null or empty before any later state
            // is set.
            ProgramId = request.ProgramId;

            Remote = request.Remote;

            // Remote runs stay unstarted, with a null start date, until StartRemote is applied;
            // in-office runs are stamped as started on creation.
            if (Remote)
            {
                RemoteShowProfessionalProducts = request.RemoteShowProfessionalProducts;
                StartDate = null;
            }
            else
            {
                StartDate = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Apply change archived request.
        /// </summary>
        /// <param name="request">Change archived request.</param>
        public void Apply(ProgramRunChangeArchivedRequest request)
        {
            // Archiving can only be changed while the run has no start date, that is, on remote
            // runs not yet started.
            if (StartDate.HasValue)
                throw new InvalidOperationException("Cannot change archived if start date is set.");

            Archived = request.Archived;
        }

        /// <summary>
        /// Apply change remote show professional products request.
        /// </summary>
        /// <param name="request">Change remote show professional products request.</param>
        public void Apply(ProgramRunChangeRemoteShowProfessionalProductsRequest request)
        {
            RemoteShowProfessionalProducts = request.RemoteShowProfessionalProducts;
        }

        /// <summary>
        /// Apply start remote request.
        /// </summary>
        /// <param name="request">Start remote request.</param>
        public void Apply(ProgramRunStartRemoteRequest request)
        {
            // These checks run in order, so a prospective-only run reports the missing client
            // first, even when it is also archived.
            if (ClientId == null)
                throw new InvalidOperationException("Cannot start remote if Client Id is null.");

            if (Archived)
                throw new InvalidOperationException("Cannot start remote if archived.");

            if (!Remote)
                throw new InvalidOperationException("Cannot start remote if Remote is false.");

            // Starting is one-shot; a second start request throws rather than moving the start
            // date.
            if (StartDate.HasValue)
                throw new InvalidOperationException("Cannot start remote if StartDate already set.");

            StartDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Apply "mark completed if not complete" request.
        /// </summary>
        /// <param name="request">Remote "mark completed if not complete" request.</param>
        public void Apply(ProgramRunMarkCompletedIfNotCompleteRequest request)
        {
            // Completion needs a client and a start date.
            if (ClientId == null)
                throw new InvalidOperationException("Cannot mark completed if Client Id is null.");

            if (!StartDate.HasValue)
                throw new InvalidOperationException("Cannot mark completed if it is not started");

            // Repeat requests are ignored, so the first completion date is kept and the call is
            // idempotent.
            if (CompletedDate.HasValue)
                return;

            CompletedDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Apply create client for aggregate.
        /// </summary>
        /// <param name="request">Create client for aggregate request.</param>
        public void Apply(ProgramRunCreateClientForAggregateRequest request)
        {
            // The new id must be non-empty, and it may only fill an empty slot, so an existing
            // client link is never overwritten.
            RequiredStringValidator.Validate(request.ClientId, nameof(request.ClientId));

            if (ClientId != null)
                throw new InvalidOperationException("Program Run Client Id must be null to create a client.");

            ClientId = request.ClientId;
        }
    }
}
