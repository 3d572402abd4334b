/*
 * Models one invitation as an aggregate. Its constructor first checks that the optional fields of
 * the creation request fit the chosen after-process location, then starts the invitation as
 * Pending and records when and to whom it was last sent. Every command method afterwards requires
 * Pending status. The processing commands follow a fixed order: the process request creates the
 * ProcessInfo entity once, later requests (start, error, client, child client, program run,
 * article, linked, reprocess) are handed to that entity and fail while it is absent, and the
 * completed request moves the invitation to Completed. Revoking moves a Pending invitation to
 * Revoked, after which every command throws.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Invitation.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Invitation.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Aggregate
{
    /// <summary>
    /// Aggregate of an Invitation.
    /// </summary>
    public class InvitationAggregate : IAggregate
    {
        /// <summary>
        /// Backing fields for the validating setters below; nothing else in the class writes them
        /// directly.
        /// </summary>
        private string accountId;
        private string id;
        private InvitationClientValueObject client;

        #region Constructors

        /// <summary>
        /// Builds an instance without a request, so no pairing checks run. It sets
        /// RemoteShowProfessionalProducts to true, while InvitationCreateForAggregateRequest
        /// defaults the same flag to false, and it leaves Status at the enum's default value.
        /// </summary>
        private InvitationAggregate()
        {
            RemoteShowProfessionalProducts = true;
            AfterProcessLocation = InvitationAfterProcessLocationEnum.Client;
        }

        /// <summary>
        /// Creates a new Invitation Aggregate
        /// </summary>
        public InvitationAggregate(InvitationIdentifier identifier, InvitationCreateForAggregateRequest request)
        {
            // Both identifier parts go through validating setters, so a missing account or id
            // fails before any request field is examined.
            AccountId = identifier.AccountId;
            Id = identifier.Id;

            // Empty strings are turned into null on the caller's request object itself. The
            // pairing checks below then treat "" as absent, and the caller's request keeps the
            // null afterwards.
            if (string.IsNullOrEmpty(request.ReportProgramRunId))
            {
                request.ReportProgramRunId = null;
            }
            // Each optional field is tied to one AfterProcessLocation: it must be present for that
            // location and absent for all others. For example, location Report with
            // ReportProgramRunId "" is first normalized to null and then fails the required check
            // just below.
            if (request.ReportProgramRunId != null && request.AfterProcessLocation != InvitationAfterProcessLocationEnum.Report)
            {
                throw new InvalidOperationException("ReportProgramRunId can only be used if AfterProcessLocation is Report");
            }
            if (request.ReportProgramRunId == null && request.AfterProcessLocation == InvitationAfterProcessLocationEnum.Report)
            {
                throw new InvalidOperationException("ReportProgramRunId is required if AfterProcessLocation is Report");
            }

            // Report also needs a client id. request.Client?.Id turns a null Client into a missing
            // id here rather than a NullReferenceException.
            if (request.AfterProcessLocation == InvitationAfterProcessLocationEnum.Report && request.Client?.Id == null)
            {
                throw new InvalidOperationException("Client.Id is required if AfterProcessLocation is Report");
            }

            // Only ProgramId is cleared, so ProgramRun itself is still stored later even when it
            // has no program id. With location ProgramRun, that case fails the required check.
            if (request.ProgramRun != null && string.IsNullOrEmpty(request.ProgramRun.ProgramId))
            {
                request.ProgramRun.ProgramId = null;
            }
            if (request.ProgramRun?.ProgramId != null && request.AfterProcessLocation != InvitationAfterProcessLocationEnum.ProgramRun)
            {
                throw new InvalidOperationException("ProgramRun.ProgramId can only be used if AfterProcessLocation is ProgramRun");
            }
            if (request.ProgramRun?.ProgramId == null && request.AfterProcessLocation == InvitationAfterProcessLocationEnum.ProgramRun)
            {
                throw new InvalidOperationException("ProgramRun.ProgramId is required if AfterProcessLocation is ProgramRun");
            }

            if (string.IsNullOrEmpty(request.PaymentRequestAppointmentId))
            {
                request.PaymentRequestAppointmentId = null;
            }
            if (request.PaymentRequestAppointmentId != null && request.AfterProcessLocation != InvitationAfterProcessLocationEnum.AppointmentPaymentRequest)
            {
                throw new InvalidOperationException("PaymentRequestAppointmentId can only be used if AfterProcessLocation is AppointmentPaymentRequest");
            }
            if (request.PaymentRequestAppointmentId == null && request.AfterProcessLocation == InvitationAfterProcessLocationEnum.AppointmentPaymentRequest)
            {
                throw new InvalidOperationException("PaymentRequestAppointmentId is required if AfterProcessLocation is AppointmentPaymentRequest");
            }

            // Unlike ProgramRun, an Article with an empty ArticleId drops the whole Article. With
            // location Article, the required check below then throws.
            if (request.Article != null && string.IsNullOrEmpty(request.Article.ArticleId))
            {
                request.Article = null;
            }
            if (request.Article != null && request.AfterProcessLocation != InvitationAfterProcessLocationEnum.Article)
            {
                throw new InvalidOperationException("Article can only be used if AfterProcessLocation is Article");
            }
            if (request.Article == null && request.AfterProcessLocation == InvitationAfterProcessLocationEnum.Article)
            {
                throw new InvalidOperationException("Article is required if AfterProcessLocation is Article");
            }

            // Assigned only after all checks pass, so a throwing check leaves no fields set beyond
            // AccountId and Id. The Client setter rejects null.
            Client = (request.Client == null ? null : new InvitationClientValueObject(request.Client));
            RemoteShowProfessionalProducts = request.RemoteShowProfessionalProducts;
            ProgramRun = request.ProgramRun;
            Article = request.Article;
            AfterProcessLocation = request.AfterProcessLocation;
            CreatedByClient = request.CreatedByClient;

            // Every new invitation starts Pending, the only status the command methods accept.
            Status = InvitationStatusEnum.Pending;

            // Captures the email given in the request and the UTC time of construction as the last
            // send.
            LastSent = new InvitationLastSentValueObject(new InvitationLastSentModel()
            {
                Email = request.LastSentEmail,
                Date = DateTime.UtcNow,
            });

            // Read after validation, so the normalized values are stored, with null in place of an
            // empty string.
            ReportProgramRunId = request.ReportProgramRunId;
            PaymentRequestAppointmentId = request.PaymentRequestAppointmentId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Uses the same Identifier names as InvitationIdentifier, so the two identify an
        /// invitation the same way.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId
        {
            get { return accountId; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }

        [Identifier("Invitations")]
        public string Id
        {
            get { return id; }
            private set
            {
                // Checked by RequiredStringValidator before storing, as is AccountId above.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// Changes only through the command methods: Revoke sets Revoked and the completed request
        /// sets Completed. No method in this class moves it back to Pending.
        /// </summary>
        public InvitationStatusEnum Status { get; private set; }

        public InvitationClientValueObject Client
        {
            get { return client; }
            private set
            {
                // Rejects null, so after a successful construction Client can only be replaced by
                // another value object.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Client));
                }
                client = value;
            }
        }

        public bool CreatedByClient { get; private set; }

        public InvitationLastSentValueObject LastSent { get; private set; }

        public bool RemoteShowProfessionalProducts { get; private set; }

        /// <summary>
        /// ProgramRun, Article, ReportProgramRunId, ProcessInfo and AfterProcessLocation have
        /// public setters. Assignments made after construction therefore skip the constructor's
        /// pairing checks.
        /// </summary>
        public InvitationProgramRunModel ProgramRun { get; set; }

        public InvitationArticleModel Article { get; set; }

        public string ReportProgramRunId { get; set; }

        /// <summary>
        /// Null until the process command creates it; every other processing command requires it to
        /// be present.
        /// </summary>
        public InvitationProcessInfoEntity ProcessInfo { get; set; }

        public InvitationAfterProcessLocationEnum AfterProcessLocation { get; set; }

        public string PaymentRequestAppointmentId { get; private set; }

        #endregion

        #region Commands

        /// <summary>
        /// The request carries no data and is not read; only the Pending check decides the outcome.
        /// A second revoke throws because Status is then Revoked.
        /// </summary>
        public void Apply(InvitationRevokeRequest request)
        {
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to revoke");
            }

            Status = InvitationStatusEnum.Revoked;
        }

        /// <summary>
        /// Needs an existing ProcessInfo, so it only succeeds after the process command and before
        /// completion or revocation. The change itself is left to the entity.
        /// </summary>
        public void Apply(InvitationReprocessRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to reprocess");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Invitation.ProcessInfo not found");
            }

            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// Runs once per invitation: a second call throws while ProcessInfo is set, and no method
        /// in this class clears it.
        /// </summary>
        public void Apply(InvitationProcessRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to process");
            }
            if (ProcessInfo != null)
            {
                throw new InvalidOperationException("Invitation Process has already started.");
            }

            ProcessInfo = new InvitationProcessInfoEntity(request);
        }

        /// <summary>
        /// This and the following ProcessInfo commands share one guard order: null request, then
        /// Pending status, then an existing ProcessInfo. These fail with ArgumentNullException,
        /// InvalidOperationException and ObjectNotFoundException respectively.
        /// </summary>
        public void Apply(InvitationProcessInfoStartProcessingRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to start processing");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("ProcessInfo not found");
            }

            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// Records the error on ProcessInfo without touching Status. The invitation stays Pending
        /// and can still be reprocessed.
        /// </summary>
        public void Apply(InvitationProcessInfoErrorRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to mark error in process info");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("ProcessInfo not found");
            }

            ProcessInfo.Apply(request);
        }

        public void Apply(InvitationProcessInfoSetClientRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to SetClient in process info");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("ProcessInfo not found");
            }

            ProcessInfo.Apply(request);
        }

        public void Apply(InvitationProcessInfoSetRemoteChildClientIdRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to SetRemoteChildClientId");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("ProcessInfo not found");
            }

            ProcessInfo.Apply(request);
        }

        public void Apply(InvitationProcessInfoLinkedRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to mark Linked");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("ProcessInfo not found");
            }

            ProcessInfo.Apply(request);
        }

        public void Apply(InvitationProcessInfoSetProgramRunIdRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to SetProgramRunId");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("ProcessInfo not found");
            }

            ProcessInfo.Apply(request);
        }

        public void Apply(InvitationProcessInfoSetClientArticleIdRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to set ClientArticleId");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("ProcessInfo not found");
            }

            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// The only command that sets Completed, which ends every later command with the Pending
        /// check.
        /// </summary>
        public void Apply(InvitationProcessInfoCompletedRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (Status != InvitationStatusEnum.Pending)
            {
                throw new InvalidOperationException("Status must be Pending to complete");
            }
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("ProcessInfo not found");
            }

            // Runs before the status change, so if the entity throws, the invitation stays
            // Pending.
            ProcessInfo.Apply(request);
            Status = InvitationStatusEnum.Completed;
        }

        #endregion
    }
}
