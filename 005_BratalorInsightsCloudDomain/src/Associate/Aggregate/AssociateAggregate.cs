/*
 * Models an associate in an account and the changes that can be applied to it: creation,
 * invitation sending and acceptance, general edits, and image upload or removal. Validation sits
 * in the property setters, so each constructor and Apply method assigns through them, and a
 * failing value throws after any earlier assignments in that method have already taken effect.
 * Invitation state moves from none, to a sent date and email, to a stored user id; while archived
 * or once a user id is set, further invitations are refused.
 */
using System;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Associate.Commands;
using Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Associate.Exceptions;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.Associate.Aggregate
{
    public class AssociateAggregate : IAggregate
    {
        private string accountId;

        private string id;

        private PersonNameValueObject name;

        private string userId;

        private string email;

        private string phoneExtension;

        private string inviationEmail;

        /// <summary>
        /// Other classes cannot call this constructor; it only starts the instance unarchived.
        /// </summary>
        private AssociateAggregate()
        {
            Archived = false;
        }

        [Identifier("Associates")]
        public string Id
        {
            get => this.id;
            // Id and AccountId pass through RequiredStringValidator before they are stored.
            private set
            {
                RequiredStringValidator.Validate(value, "Id");
                this.id = value;
            }
        }

        public string AccountId
        {
            get => this.accountId;
            private set
            {
                RequiredStringValidator.Validate(value, "accountId");
                this.accountId = value;
            }
        }

        public string UserId
        {
            get => this.userId;
            private set => this.userId = value;
        }

        public PersonNameValueObject Name
        {
            get => this.name;
            // A null name throws ArgumentNullException, so every associate must keep a name.
            set => this.name = value ?? throw new ArgumentNullException("Name");
        }

        public string Email
        {
            get => this.email;
            private set
            {
                // Null or empty input clears the email to null; anything else must pass
                // EmailValidator, so "" is stored as null.
                if (string.IsNullOrEmpty(value))
                {
                    this.email = null;
                    return;
                }

                EmailValidator.Validate(value, "Email");
                this.email = value;
            }
        }

        /// <summary>
        /// Phone is stored as given, with no check, unlike PhoneExtension.
        /// </summary>
        public string Phone { get; private set; }

        public string PhoneExtension
        {
            get => this.phoneExtension;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.phoneExtension = null;
                    return;
                }

                // The digits-only pattern runs before the length check, so "12a" fails here,
                // "12345678901" (11 digits) fails below, and exactly 10 digits is accepted.
                var regEx = new Regex("^\\d+$");
                if (!regEx.IsMatch(value))
                {
                    throw new ArgumentException("Phone extension must contain numeric characters");
                }

                if (value.Length > 10)
                {
                    throw new ArgumentException("Phone extension must be less than 10 characters");
                }

                this.phoneExtension = value;
            }
        }

        public DateTime? InvitationSentDate { get; private set; }

        public string InviationEmail
        {
            get => this.inviationEmail;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.inviationEmail = null;
                    return;
                }

                EmailValidator.Validate(value, "InviationEmail");
                this.inviationEmail = value;
            }
        }

        public MasterAndHtmlImageValueObject Image { get; private set; }

        public bool Archived { get; private set; }

        public AssociateAggregate(AssociateIdentifier identifier, AssociateCreateRequest request)
        {
            this.AccountId = request.AccountId;
            this.Id = identifier.Id;
            // A null request name maps to null, which the Name setter rejects, so creation without
            // a name throws.
            this.Name = request.Name == null ? null : new PersonNameValueObject(request.Name);
            this.Email = request.Email;
            this.Phone = request.Phone;
            this.PhoneExtension = request.PhoneExtension;
            this.Archived = false;
        }

        /// <summary>
        /// Sending again while no user id is set overwrites the previous sent date and invitation
        /// email.
        /// </summary>
        public void Apply(AssociateSendInvitationRequest request)
        {
            if (this.Archived)
            {
                throw new InvalidOperationException("Associate is already archived");
            }

            if (!string.IsNullOrEmpty(this.UserId))
            {
                throw new InvalidOperationException("Associate already has user id");
            }

            this.InvitationSentDate = DateTime.UtcNow;
            this.InviationEmail = request.Email;
        }

        /// <summary>
        /// Archived associates get a dedicated exception type here, unlike the
        /// InvalidOperationException raised when sending.
        /// </summary>
        public void Apply(AssociateAcceptInvitationRequest request)
        {
            if (this.Archived)
            {
                throw new AssociateCannotAcceptArchivedInvitationException("Associate cannot accept the archived invitation");
            }

            if (!string.IsNullOrEmpty(this.UserId))
            {
                throw new InvalidOperationException("Associate already has user id");
            }

            this.UserId = request.UserId;
        }

        /// <summary>
        /// Every editable field is replaced, so a null email or extension clears the stored value
        /// and the same request can archive or unarchive; UserId and invitation fields are left
        /// untouched.
        /// </summary>
        public void Apply(AssociateChangeRequest request)
        {
            this.Name = request.Name == null ? null : new PersonNameValueObject(request.Name);
            this.Email = request.Email;
            this.Phone = request.Phone;
            this.PhoneExtension = request.PhoneExtension;
            this.Archived = request.Archived;
        }

        public void Apply(AssociateUploadImageAggregateRequest request)
        {
            // Any existing image is replaced by a new value object built from the request.
            this.Image = new MasterAndHtmlImageValueObject(request.Image);
        }

        public void Apply(AssociateRemoveImageRequest request)
        {
            this.Image = null;
        }
    }
}
