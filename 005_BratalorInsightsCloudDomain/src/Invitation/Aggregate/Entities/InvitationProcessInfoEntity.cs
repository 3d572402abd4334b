/*
 * Tracks how one invitation is processed, as a state machine that moves from Waiting to Processing
 * to Completed. Error can be entered from Waiting or Processing, and a reprocess request moves
 * Error back to Waiting. Each Apply overload first checks the current status and its
 * prerequisites, and throws InvalidOperationException if they are not met. Only after those checks
 * does it change state. While Processing, the client must be set before linking, and linking must
 * happen before the program run id, the client article id or completion are accepted. StartDate is
 * set when processing starts, and most later steps refresh Duration as the time elapsed since
 * then.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Aggregate.Entities
{
    public class InvitationProcessInfoEntity
    {
        /// <summary>
        /// Leaves every property at its default without running the RemoteAccountId validation.
        /// </summary>
        private InvitationProcessInfoEntity() { }

        /// <summary>
        /// Create the process info
        /// </summary>
        public InvitationProcessInfoEntity(InvitationProcessRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // Create a waiting process info object
            RemoteAccountId = request.RemoteAccountId;
            // RemoteChildClientId is not validated and may be null; if so, the
            // SetRemoteChildClientId request can fill it in later.
            RemoteChildClientId = request.RemoteChildClientId;
            // All processing results start empty, so a new entity always begins Waiting with no
            // client, no link and no timings.
            ClientId = null;
            ParentClientId = null;
            Linked = false;
            ProgramRunId = null;
            Status = InvitationProcessInfoStatusEnum.Waiting;
            Error = null;
            StartDate = null;
            CompletedDate = null;
            Duration = null;
            ClientArticleId = null;
        }

        /// <summary>
        /// Only status, error and timings are reset. ClientId, ParentClientId, RemoteChildClientId,
        /// Linked, ProgramRunId and ClientArticleId keep the values they had before the error.
        /// </summary>
        public void Apply(InvitationReprocessRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // Check the status
            if (Status != InvitationProcessInfoStatusEnum.Error)
                throw new InvalidOperationException("Status must be Error to process again.");

            // Reset status
            Status = InvitationProcessInfoStatusEnum.Waiting;
            Error = null;
            // With StartDate cleared, UpdateDuration yields a null Duration until processing is
            // started again.
            StartDate = null;
            CompletedDate = null;
            Duration = null;
        }

        /// <summary>
        /// This is the only transition into Processing, so every later step that requires
        /// Processing can rely on StartDate being set.
        /// </summary>
        public void Apply(InvitationProcessInfoStartProcessingRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // Process only if Waiting
            if (Status != InvitationProcessInfoStatusEnum.Waiting)
                throw new InvalidOperationException("Status must be Waiting to start processing.");

            // Update to Processing status
            Status = InvitationProcessInfoStatusEnum.Processing;
            Error = null;
            // StartDate is stored in UTC and is the base for every later Duration calculation.
            StartDate = DateTime.UtcNow;
            Duration = TimeSpan.Zero;
        }

        /// <summary>
        /// Logging an error while still Waiting leaves StartDate null, so UpdateDuration sets
        /// Duration to null rather than an elapsed time.
        /// </summary>
        public void Apply(InvitationProcessInfoErrorRequest request)
        {
            // Process only if Processing or Waiting
            if (Status != InvitationProcessInfoStatusEnum.Processing && Status != InvitationProcessInfoStatusEnum.Waiting)
                throw new InvalidOperationException("Status must be Processing or Waiting to log an error.");

            // Update to Error status
            Status = InvitationProcessInfoStatusEnum.Error;
            // An error model is required; a request without one throws after Status has already
            // been changed to Error.
            Error = request.Error ?? throw new ArgumentNullException(nameof(Error));
            UpdateDuration();
        }

        /// <summary>
        /// The client can be set only once per entity, and only after processing has started.
        /// </summary>
        public void Apply(InvitationProcessInfoSetClientRequest request)
        {
            // Process only if Processing
            if (Status != InvitationProcessInfoStatusEnum.Processing)
                throw new InvalidOperationException("Status must be Processing to set local client.");

            // Check parameters
            RequiredStringValidator.Validate(request.ClientId, nameof(request.ClientId));

            // Client must not have been set yet
            if (ClientId != null)
                throw new InvalidOperationException("ClientId has already been created.");

            ClientId = request.ClientId;
            // ParentClientId is not validated and may be null. If it is non-null, linking later
            // also requires RemoteChildClientId.
            ParentClientId = request.ParentClientId;
            UpdateDuration();
        }

        /// <summary>
        /// Accepted only when the constructor's request left RemoteChildClientId null, so the value
        /// is written at most once.
        /// </summary>
        public void Apply(InvitationProcessInfoSetRemoteChildClientIdRequest request)
        {
            // Process only if Processing
            if (Status != InvitationProcessInfoStatusEnum.Processing)
                throw new InvalidOperationException("Status must be Processing to set local client.");

            // Check parameters
            RequiredStringValidator.Validate(request.RemoteChildClientId, nameof(request.RemoteChildClientId));

            // Remote child client must not have been set yet
            if (RemoteChildClientId != null)
                throw new InvalidOperationException("RemoteChildClientId has already been set.");

            RemoteChildClientId = request.RemoteChildClientId;
            UpdateDuration();
        }

        /// <summary>
        /// Linking requires a client. When a parent client is set, it also requires a remote child
        /// client id; for example, ParentClientId "p" with RemoteChildClientId null is rejected.
        /// </summary>
        public void Apply(InvitationProcessInfoLinkedRequest request)
        {
            // Process only if Processing
            if (Status != InvitationProcessInfoStatusEnum.Processing)
                throw new InvalidOperationException("Status must be Processing to set local client.");

            // Must have the client
            if (ClientId == null)
                throw new InvalidOperationException("Client must be set before it can be linked.");

            // Remote child client id
            if (ParentClientId != null && RemoteChildClientId == null)
                throw new InvalidOperationException("RemoteChildClientId must be set if ParentClientId is set before linking");

            // This class never resets Linked, not even on reprocess.
            Linked = true;
            UpdateDuration();
        }

        public void Apply(InvitationProcessInfoSetProgramRunIdRequest request)
        {
            // The id is validated before the status is checked, so an empty id fails here even if
            // the status is wrong.
            RequiredStringValidator.Validate(request.ProgramRunId, nameof(request.ProgramRunId));

            // Process only if Processing
            if (Status != InvitationProcessInfoStatusEnum.Processing)
                throw new InvalidOperationException("Status must be Processing to add program run id.");

            // Must have a client
            if (ClientId == null)
                throw new InvalidOperationException("Client must be set before adding program run id.");

            // Must have linked to adding a program run
            if (!Linked)
                throw new InvalidOperationException("Must be linked before adding program run id.");

            // The program run id is written once; a second request throws even with the same
            // value.
            if (ProgramRunId != null)
                throw new InvalidOperationException("Program Run Id is already set.");

            ProgramRunId = request.ProgramRunId;
            UpdateDuration();
        }

        public void Apply(InvitationProcessInfoSetClientArticleIdRequest request)
        {
            // This follows the same order as the program run id: validate, require Processing, a
            // client and a link, then write once. The two ids may be set in either order.
            RequiredStringValidator.Validate(request.ClientArticleId, nameof(request.ClientArticleId));
            // Process only if Processing
            if (Status != InvitationProcessInfoStatusEnum.Processing)
                throw new InvalidOperationException("Status must be Processing to add ClientArticleId.");

            // Must have a client
            if (ClientId == null)
                throw new InvalidOperationException("Client must be set before adding ClientArticleId.");

            // Must have linked
            if (!Linked)
                throw new InvalidOperationException("Must be linked before adding ClientArticleId.");

            if (ClientArticleId != null)
                throw new InvalidOperationException("ClientArticleId is already set.");

            ClientArticleId = request.ClientArticleId;
            UpdateDuration();
        }

        /// <summary>
        /// Completion needs a client and a link, but not a program run id or a client article id.
        /// </summary>
        public void Apply(InvitationProcessInfoCompletedRequest request)
        {
            // Process only if Processing
            if (Status != InvitationProcessInfoStatusEnum.Processing)
                throw new InvalidOperationException("Status must be Processing to set local client.");

            // Must have created the client
            if (ClientId == null)
                throw new InvalidOperationException("Client must be set before completing.");

            // Must have linked the client
            if (!Linked)
                throw new InvalidOperationException("Client must be linked before completing.");

            // Update status
            Status = InvitationProcessInfoStatusEnum.Completed;
            CompletedDate = DateTime.UtcNow;
            // This is the final Duration; for example, start 10:00:00 and completion 10:05:30 give
            // 00:05:30. Later Apply calls cannot change it because they all require Processing or
            // Waiting, apart from reprocess, which requires Error.
            Duration = CompletedDate.Value - StartDate.Value;
        }

        /// <summary>
        /// Recomputes the elapsed time at the moment of the call; the stored value is not updated
        /// on read.
        /// </summary>
        private void UpdateDuration()
        {
            // No start means nothing to measure, as when an error is logged while Waiting.
            if (StartDate == null)
            {
                Duration = null;
                return;
            }

            Duration = DateTime.UtcNow - StartDate.Value;
        }

        #region Properties

        private string remoteAccountId;
        /// <summary>
        /// Only the constructor assigns this value, and every assignment passes
        /// RequiredStringValidator.
        /// </summary>
        public string RemoteAccountId
        {
            get { return remoteAccountId; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(RemoteAccountId));
                remoteAccountId = value;
            }
        }

        public string RemoteChildClientId { get; private set; }

        public string ClientId { get; private set; }

        public string ParentClientId { get; private set; }

        public bool Linked { get; private set; }

        public string ProgramRunId { get; private set; }

        /// <summary>
        /// Status is changed only by the Apply methods, which enforce the allowed transitions.
        /// </summary>
        public InvitationProcessInfoStatusEnum Status { get; private set; }

        public ErrorModel Error { get; private set; }

        public DateTime? StartDate { get; private set; }

        public DateTime? CompletedDate { get; private set; }

        /// <summary>
        /// Duration is zero at start and becomes null again on reprocess. Otherwise it is the UTC
        /// time since start as of the last step.
        /// </summary>
        public TimeSpan? Duration { get; private set; }

        public string ClientArticleId { get; private set; }

        #endregion
    }
}
