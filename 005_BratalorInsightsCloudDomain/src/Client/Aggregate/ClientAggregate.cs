/*
 * Holds one client's state within an account and enforces its rules whenever that state is built
 * or changed. The public constructor copies a ClientCreateRequest into value objects, then runs
 * the master-client check and the parent/child check. Apply(ClientChangeRequest) replaces contact
 * info, person info and the archived flag, then reruns both checks. The client whose Id is "1" is
 * the master client: it needs a phone, and only Apply(ClientChangeMasterEmailRequest) may change
 * its email. The remaining Apply overloads replace single fields without validation.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.Client.Aggregate
{
    public class ClientAggregate : IAggregate
    {
        private ClientPersonInfoValueObject personInfo;
        private ClientContactInfoValueObject contactInfo;
        private string accountId;
        private string id;

        /// <summary>
        /// Nothing in this class calls this constructor, so it is reached only through reflection;
        /// it still starts ReferredClientCount at zero.
        /// </summary>
        private ClientAggregate()
        {
            ReferredClientCount = 0;
        }

        [Identifier("Accounts")]
        public string AccountId
        {
            get
            {
                return accountId;
            }
            private set
            {
                // The value goes through RequiredStringValidator before it is stored; the Id
                // setter works the same way.
                RequiredStringValidator.Validate(value, "AccountId");

                accountId = value;
            }
        }

        [Identifier("Clients")]
        public string Id
        {
            get
            {
                return id;
            }
            private set
            {
                RequiredStringValidator.Validate(value, "Id");

                id = value;
            }
        }

        public MasterAndHtmlImageValueObject Image { get; private set; }

        public ClientPersonInfoValueObject PersonInfo
        {
            get
            {
                return personInfo;
            }
            private set
            {
                // A null PersonInfo throws at once, so the validation methods can read
                // PersonInfo.DateOfBirth without a null check.
                personInfo = value ?? throw new ArgumentNullException(nameof(PersonInfo));
            }
        }

        public ClientContactInfoValueObject ContactInfo
        {
            get
            {
                return contactInfo;
            }
            private set
            {
                // Null is allowed here, because child clients must have no contact info.
                contactInfo = value;
            }
        }

        /// <summary>
        /// Set only in the constructor, so a client's child status is fixed at creation.
        /// </summary>
        public string ParentId { get; private set; }

        public ClientRemoteClientValueObject RemoteClient { get; private set; }

        public bool Archived { get; private set; }

        public string ReferredByClientId { get; private set; }

        public int ReferredClientCount { get; set; }

        /// <summary>
        /// Creates new ClientAggregate
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="request"></param>
        public ClientAggregate(ClientIdentifier identifier, ClientCreateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;

            PersonInfo = new ClientPersonInfoValueObject(request.PersonInfo);

            // Contact info is optional on creation; a null model leaves ContactInfo null instead
            // of building an empty value object.
            ContactInfo = request.ContactInfo == null ? null : new ClientContactInfoValueObject(request.ContactInfo);

            ParentId = request.ParentId;

            Archived = false;

            ReferredByClientId = request.ReferredByClientId;

            ReferredClientCount = 0;

            // Both checks read the fields assigned above, so they must run last. The master check
            // runs first, so a master client with no phone reports that before any email or age
            // problem.
            MasterClientValidation();

            ParentClientValidation();
        }

        /// <summary>
        /// A child (ParentId set) must have null ContactInfo. A non-child needs a non-empty email
        /// and an age of at least 18 from AgeCalculator; an age of 17.5 throws.
        /// </summary>
        private void ParentClientValidation()
        {
            if (ParentId != null)
            {
                if(ContactInfo != null)
                {
                    throw new InvalidOperationException("Contact Info must be null for child clients.");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ContactInfo?.Email))
                {
                    throw new InvalidOperationException("Email cannot be empty for non-child client.");
                }

                double age = AgeCalculator.GetAge(PersonInfo.DateOfBirth);
                if (age < 18)
                {
                    throw new InvalidOperationException("Must be 18 years or older for non-child clients.");
                }
            }
        }

        private void MasterClientValidation()
        {
            // Only the client with Id "1" is checked. A null ContactInfo counts as an empty phone
            // and throws.
            if(Id != "1")
            {
                return;
            }

            if (string.IsNullOrEmpty(ContactInfo?.Phone))
            {
                throw new InvalidOperationException("Phone cannot be empty on the master client.");
            }
        }

        /// <summary>
        /// Applies ClientChangeMasterEmailRequest
        /// </summary>
        /// <param name="request"></param>
        public void Apply(ClientChangeMasterEmailRequest request)
        {
            // Only the master client may take this path, and it needs existing contact info to
            // copy the phone and address from.
            if (Id != "1")
            {
                throw new InvalidOperationException("Cannot change master email if client is not the master client.");
            }

            if (ContactInfo == null)
            {
                throw new ObjectNotFoundException("ContactInfo not found");
            }

            // A new value object is built rather than editing the old one. Phone and address carry
            // over, and the new email passes through the Email setter's validation.
            ContactInfo = new ClientContactInfoValueObject(
                new ClientContactInfoModel()
                {
                    Address = GetAddressModel(ContactInfo.Address),
                    Email = request.Email,
                    Phone = ContactInfo.Phone
                });
        }

        /// <summary>
        /// Turns an address value object back into a model so it can feed the
        /// ClientContactInfoValueObject constructor; a null address stays null.
        /// </summary>
        private StreetAddressModel GetAddressModel(StreetAddressValueObject address)
        {
            if (address == null)
            {
                return null;
            }

            return new StreetAddressModel()
            {
                Line1 = address.Line1,
                Line2 = address.Line2,
                City = address.City,
                Country = address.Country,
                Province = address.Province,
                PostalCode = address.PostalCode
            };
        }

        /// <summary>
        /// Applies ClientChangeRequest
        /// </summary>
        /// <param name="request"></param>
        public void Apply(ClientChangeRequest request)
        {
            if(Id == "1")
            {
                // Compares lowercase forms, so a change in letter case alone passes, as does null
                // on both sides; any other email change throws before anything is assigned.
                if (ContactInfo?.Email?.ToLowerInvariant() != request.ContactInfo?.Email?.ToLowerInvariant())
                {
                    throw new InvalidOperationException("Cannot change master client Email");
                }
            }

            ContactInfo = request.ContactInfo == null ? null: new ClientContactInfoValueObject(request.ContactInfo);
            PersonInfo = new ClientPersonInfoValueObject(request.PersonInfo);
            Archived = request.Archived;

            // Validation reads the newly assigned values, so it has to stay after the assignments
            // above.
            MasterClientValidation();

            ParentClientValidation();
        }

        public void Apply(ClientChangeReferredClientCountRequest request)
        {
            ReferredClientCount = request.ReferredClientCount;
        }

        public void Apply(ClientChangeRemoteClientRequest request)
        {            
            // A null RemoteClient in the request removes the link instead of throwing.
            RemoteClient = request.RemoteClient == null ? null: new ClientRemoteClientValueObject(request.RemoteClient);
        }

        internal void Apply(ClientChangeImageRequest request)
        {
            this.Image = new MasterAndHtmlImageValueObject(request.Image); 
        }

        internal void Apply(ClientRemoveImageRequest request)
        {
            this.Image = null;
        }
    }
}
