using System;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Invitation.Exceptions;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Aggregate.ValueObjects
{
    /// <summary>
    /// Client of an invitation: exactly one of Id or Prospect is set, and ParentRemoteAccountId
    /// requires ParentId, which requires Id.
    /// </summary>
    public class InvitationClientValueObject
    {
        /// <summary>
        /// Parameterless constructor for materialization; it skips all the rules enforced by the
        /// public constructor.
        /// </summary>
        private InvitationClientValueObject() { }

        /// <summary>
        /// Create the client info
        /// </summary>
        /// <param name="model">Client info to create</param>
        public InvitationClientValueObject(InvitationClientModel model)
        {
            // Throws NullReferenceException rather than ArgumentNullException, so callers catching
            // the latter will not see this.
            if (model == null)
                throw new NullReferenceException(nameof(model));

            // Cleanup the info
            if (string.IsNullOrEmpty(model.Id))
                model.Id = null;
            // Empty strings are turned into null on the caller's model itself, so the checks below
            // treat "" as unset and the caller sees the change.
            if (string.IsNullOrEmpty(model.ParentId))
                model.ParentId = null;
            if (string.IsNullOrEmpty(model.ParentRemoteAccountId))
                model.ParentRemoteAccountId = null;

            // A client is either an existing one (Id) or a new one (Prospect), never both and
            // never neither.
            if (model.Id == null && model.Prospect == null)
                throw new InvalidOperationException("Must set either Id or Prospect");
            if (model.Id != null && model.Prospect != null)
                throw new InvalidOperationException("Cannot set both Id and Prospect");

            // The parent chain must be built from the bottom: ParentRemoteAccountId needs
            // ParentId, which needs Id.
            if (model.ParentId != null && model.Id == null)
                throw new InvalidOperationException("Cannot use ParentId without Id");
            if (model.ParentRemoteAccountId != null && model.ParentId == null)
                throw new InvalidOperationException("Cannot use ParentRemoteAccountId without ParentId");
            // Id "1" is rejected with its own exception type so callers can tell it from the other
            // rule failures.
            if (model.Id == "1")
                throw new InvitationCannotInviteTheMasterClientOrOneOfHisChildrenException("Cannot invite the master client or one of his children.");

            Id = model.Id;
            ParentId = model.ParentId;
            ParentRemoteAccountId = model.ParentRemoteAccountId;
            Prospect = model.Prospect == null ? null : new InvitationClientProspectValueObject(model.Prospect);
        }

        #region Client information
        /// <summary>
        /// Bratalor client id of this client when transfered
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Bratalor client id of this client parent when transfered
        /// </summary>
        public string ParentId { get; private set; }

        /// <summary>
        /// Remote account id of the parent of this client when transfered
        /// </summary>
        public string ParentRemoteAccountId { get; private set; }

        /// <summary>
        /// Prospect information
        /// </summary>
        public InvitationClientProspectValueObject Prospect { get; private set; }
        #endregion
    }
}
