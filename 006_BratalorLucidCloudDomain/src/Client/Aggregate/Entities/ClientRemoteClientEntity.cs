/*
 * Holds a client's remote-access state: the linked user and when they were linked, the last invite
 * sent and its type, an optional scan authorization and a share authorization time. Each public
 * constructor starts from one kind of request and then calls the matching mutator where one
 * exists, so the same rules hold on creation and on later calls. The rule linking Link and
 * MarkInviteSent is that a user can be linked only once and invites can be marked only before
 * linking. All DateTime values pass through NormalizeAndValidateKind when set.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Aggregate.Entities
{
    public class ClientRemoteClientEntity
    {
        /// <summary>
        /// Starts unlinked, with no invites or share date, and only a scan authorization built from
        /// the preferences.
        /// </summary>
        public ClientRemoteClientEntity(ScanPreferencesModel scanPreferences)
        {
            UserId = null;
            LinkedDate = null;
            InviteLastSent = null;
            ShareAuthorizedDate = null;
            Authorize(scanPreferences);
        }

        /// <summary>
        /// UserId is still null when Link runs, so the already-linked check cannot fire here. Link
        /// still validates the id and sets LinkedDate.
        /// </summary>
        public ClientRemoteClientEntity(string userId)
        {
            InviteLastSent = null;
            ScanAuthorization = null;
            // Setting ShareAuthorizedDate to null.
            ShareAuthorizedDate = null;
            Link(userId);
        }

        /// <summary>
        /// UserId is null here, so MarkInviteSent always succeeds from this constructor.
        /// </summary>
        public ClientRemoteClientEntity(ClientMarkInviteSentRemoteClientRequest request)
        {
            UserId = null;
            LinkedDate = null;
            ScanAuthorization = null;
            ShareAuthorizedDate = null;
            MarkInviteSent(request.Type);
        }

        /// <summary>
        /// Records UtcNow as the share time. ScanAuthorization and InviteLastSentType are not
        /// assigned and stay null.
        /// </summary>
        public ClientRemoteClientEntity(ClientAuthorizeRemoteClientShareRequest request)
        {
            UserId = null;
            LinkedDate = null;
            InviteLastSent = null;
            ShareAuthorizedDate = DateTime.UtcNow;
        }

        private ClientRemoteClientEntity()
        {
        }

        public DateTime? InviteLastSent
        {
            get => inviteLastSent;
            private set => inviteLastSent = value?.NormalizeAndValidateKind();
        }

        /// <summary>
        /// Set only by MarkInviteSent, together with InviteLastSent.
        /// </summary>
        public ClientRemoteInvitationTypeEnum? InviteLastSentType { get; private set; }

        public DateTime? LinkedDate
        {
            get => linkedDate;
            private set => linkedDate = value?.NormalizeAndValidateKind();
        }

        public ClientRemoteClientScanAuthorizationValueObject ScanAuthorization
        {
            get => scanAuthorization;
            private set => scanAuthorization = value;
        }

        public DateTime? ShareAuthorizedDate
        {
            get => shareAuthorizedDate;
            private set => shareAuthorizedDate = value?.NormalizeAndValidateKind();
        }

        /// <summary>
        /// Identifier for the related <see cref="User"/>.
        /// </summary>
        public string UserId
        {
            get => userId;
            private set => userId = value;
        }

        public void Authorize(ScanPreferencesModel scanPreferences)
        {
            // Always replaces any earlier authorization, so its CreateDate becomes the current
            // time.
            this.ScanAuthorization = new ClientRemoteClientScanAuthorizationValueObject(scanPreferences);
        }

        public void Link(string userId)
        {
            // Validation runs before the duplicate check, so an empty id fails on validation even
            // when a user is already linked.
            RequiredStringValidator.Validate(userId, nameof(userId));

            if (UserId != null)
            {
                throw new InvalidOperationException($"Cannot link UserId. UserId is already set.");
            }

            // UserId and LinkedDate are set together, and the UserId set here blocks both later
            // Link calls and MarkInviteSent.
            UserId = userId;
            LinkedDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Each call overwrites both the last-sent time and the type, so only the latest invite is
        /// kept.
        /// </summary>
        public void MarkInviteSent(ClientRemoteInvitationTypeEnum type)
        {
            if (UserId != null)
                throw new InvalidOperationException("Cannot mark invite sent if User is not null");

            InviteLastSent = DateTime.UtcNow;
            InviteLastSentType = type;
        }

        public void RemoveScanAuthorization()
        {
            ScanAuthorization = null;
        }

        private DateTime? inviteLastSent;
        private DateTime? linkedDate;
        private ClientRemoteClientScanAuthorizationValueObject scanAuthorization;
        private DateTime? shareAuthorizedDate;
        private string userId;
    }
}
