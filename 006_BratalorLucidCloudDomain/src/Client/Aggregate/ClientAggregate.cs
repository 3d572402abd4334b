/*
 * Models one client of an account as an aggregate whose state changes only through its
 * constructors and its Apply overloads, each of which takes one request type. A client is either
 * top-level, with contact info that holds an email and a date of birth that gives an age of 18 or
 * more, or a child under ParentId with no contact info. ParentClientValidation enforces this after
 * creation and after any change to person or contact info. The archive and favorite handlers keep
 * Archived and IsFavorite from both becoming true. Remote-access state sits in a
 * ClientRemoteClientEntity that is created on the first remote request.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Client.Aggregate.Entities;
using Bratalor.Lucid.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.Client.Aggregate
{
    public class ClientAggregate : IAggregate
    {
        /// <summary>
        /// Builds a top-level client, because ParentId is forced to null. For example, a request
        /// with null ContactInfo leaves ContactInfo null, and validation then throws "Email cannot
        /// be empty".
        /// </summary>
        public ClientAggregate(ClientIdentifier identifier, ClientCreateForAggregateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;
            PersonInfo = new ClientPersonInfoValueObject(request.PersonInfo);
            // A null model is kept as null here rather than rejected, so the email check in
            // ParentClientValidation is what reports it.
            ContactInfo = request.ContactInfo == null ? null : new ClientContactInfoValueObject(request.ContactInfo);
            ParentId = null;
            Archived = false;
            Image = request.Image is null ? null : new ImageReferenceValueObject(request.Image);
            // Validation runs last because it reads ParentId, ContactInfo and PersonInfo, so all
            // three must be assigned first.
            ParentClientValidation();
        }

        /// <summary>
        /// Builds a child client and never assigns ContactInfo, which stays null as the child rule
        /// requires. If request.ParentId is null, validation treats the client as top-level and
        /// throws for the missing email.
        /// </summary>
        public ClientAggregate(ClientIdentifier identifier, ClientCreateChildForAggregateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;
            PersonInfo = new ClientPersonInfoValueObject(request.PersonInfo);
            ParentId = request.ParentId;
            Archived = false;
            Image = request.Image is null ? null : new ImageReferenceValueObject(request.Image);
            ParentClientValidation();
        }

        /// <summary>
        /// Leaves every property at its default and runs no validation.
        /// </summary>
        private ClientAggregate()
        { }

        [Identifier("Accounts")]
        public string AccountId
        {
            get => accountId;
            private set
            {
                // AccountId and Id both pass through RequiredStringValidator before they are
                // stored, so every constructor that sets them applies the same check.
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }

        [Identifier("Clients")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        private ClientContactInfoValueObject contactInfo;

        private ClientPersonInfoValueObject personInfo;

        /// <summary>
        /// Client image reference.
        /// </summary>
        public ImageReferenceValueObject Image { get; private set; }

        /// <summary>
        /// Person information for the client.
        /// </summary>
        public ClientPersonInfoValueObject PersonInfo
        {
            get => personInfo;
            // A null value throws, so a constructed client always has person info, which the age
            // check in ParentClientValidation dereferences.
            private set => personInfo = value ?? throw new ArgumentNullException(nameof(PersonInfo));
        }

        /// <summary>
        /// Contact information for the client.
        /// </summary>
        public ClientContactInfoValueObject ContactInfo
        {
            get => contactInfo;
            private set => contactInfo = value;
        }

        /// <summary>
        /// If the client is a child of another client, this is the parent client.
        /// </summary>
        public string ParentId { get; private set; }

        /// <summary>
        /// Stays null until the first scan, share, link or invite request creates it.
        /// </summary>
        public ClientRemoteClientEntity RemoteClient { get; private set; }

        public bool IsFavorite { get; private set; }

        public bool Archived { get; private set; }

        private string accountId;
        private string id;

        /// <summary>
        /// Replaces only the email and copies the existing phone into the new value object. A null
        /// ContactInfo throws, which for clients built through the constructors means every child
        /// client.
        /// </summary>
        public void Apply(ClientChangeEmailRequest request)
        {
            if (this.ContactInfo == null)
            {
                throw new InvalidOperationException("Must be non-child client to change the email");
            }

            ContactInfo = new ClientContactInfoValueObject(new Models.ClientContactInfoModel
            {
                Email = request.Email,
                Phone = ContactInfo.Phone
            });
        }

        /// <summary>
        /// Rebuilds contact info, person info and image from the request but leaves ParentId alone.
        /// A child must therefore send null contact info and a top-level client must send an email,
        /// otherwise validation throws.
        /// </summary>
        public void Apply(ClientChangeForAggregateRequest request)
        {
            ContactInfo = request.ContactInfo == null ? null : new ClientContactInfoValueObject(request.ContactInfo);
            PersonInfo = new ClientPersonInfoValueObject(request.PersonInfo);
            Image = request.Image is null ? null : new ImageReferenceValueObject(request.Image);
            ParentClientValidation();
        }

        /// <summary>
        /// Leaves ContactInfo as it is and rebuilds only person info and image. A null image clears
        /// the stored one.
        /// </summary>
        public void Apply(ClientChangeChildForAggregateRequest request)
        {
            PersonInfo = new ClientPersonInfoValueObject(request.PersonInfo);
            Image = request.Image is null ? null : new ImageReferenceValueObject(request.Image);
            ParentClientValidation();
        }

        /// <summary>
        /// Archiving clears the favorite flag. For example, a favorite client that is archived ends
        /// with Archived true and IsFavorite false, while unarchiving leaves IsFavorite unchanged.
        /// </summary>
        public void Apply(ClientChangeArchivedRequest request)
        {
            Archived = request.Archived;
            if (request.Archived == true)
            {
                IsFavorite = false;
            }
        }

        /// <summary>
        /// The mirror of the archive handler: marking a client favorite unarchives it, while
        /// unmarking it leaves Archived as it was.
        /// </summary>
        public void Apply(ClientChangeIsFavoriteRequest request)
        {
            IsFavorite = request.IsFavorite;
            if (request.IsFavorite == true)
            {
                Archived = false;
            }
        }

        public void Apply(ClientChangeImageForAggregateRequest request)
        {
            Image = new ImageReferenceValueObject(request.Image);
        }

        public void Apply(ClientRemoveImageRequest request)
        {
            Image = null;
        }

        /// <summary>
        /// Child clients are checked only for absent contact info. Top-level clients need a
        /// non-empty email and an age of at least 18 from their date of birth.
        /// </summary>
        private void ParentClientValidation()
        {
            if (ParentId != null)
            {
                // Child clients should never have Contact Info
                if (ContactInfo != null)
                    throw new InvalidOperationException("Contact Info must be null for child clients.");
            }
            else
            {
                // Parent Clients
                if (string.IsNullOrEmpty(ContactInfo?.Email))
                    throw new InvalidOperationException("Email cannot be empty for non-child client.");

                if (AgeCalculator.GetAge(PersonInfo.DateOfBirth, default) < 18)
                    throw new InvalidOperationException("Must be 18 years or older for non-child clients.");
            }
        }

        /// <summary>
        /// Creates the remote entity with a scan authorization when there is none. Otherwise it
        /// replaces the existing authorization, which gets a new creation time.
        /// </summary>
        public void Apply(ClientAuthorizeRemoteClientScanRequest request)
        {
            if (RemoteClient == null)
            {
                this.RemoteClient = new ClientRemoteClientEntity(request.ScanPreferences);
            }
            else
            {
                this.RemoteClient.Authorize(request.ScanPreferences);
            }
        }

        /// <summary>
        /// Only creates the entity. If one already exists the request does nothing, and
        /// ShareAuthorizedDate keeps its earlier value or stays null.
        /// </summary>
        public void Apply(ClientAuthorizeRemoteClientShareRequest request)
        {
            if (RemoteClient == null)
            {
                this.RemoteClient = new ClientRemoteClientEntity(request);
            }
        }

        /// <summary>
        /// Does nothing when there is no remote entity.
        /// </summary>
        public void Apply(ClientRemoveRemoteClientScanAuthorizationRequest request)
        {
            if (RemoteClient == null)
            {
                return;
            }

            RemoteClient.RemoveScanAuthorization();
        }

        /// <summary>
        /// Either path goes through Link, which throws if the entity already has a UserId. A second
        /// link request therefore fails.
        /// </summary>
        public void Apply(ClientLinkRemoteClientRequest request)
        {
            if (RemoteClient == null)
            {
                this.RemoteClient = new ClientRemoteClientEntity(request.UserId);
            }
            else
            {
                this.RemoteClient.Link(request.UserId);
            }

        }

        /// <summary>
        /// Either path goes through MarkInviteSent, which throws once a user is linked.
        /// </summary>
        public void Apply(ClientMarkInviteSentRemoteClientRequest request)
        {
            if (RemoteClient == null)
            {
                this.RemoteClient = new ClientRemoteClientEntity(request);
            }
            else
            {
                this.RemoteClient.MarkInviteSent(request.Type);
            }
        }
    }
}
