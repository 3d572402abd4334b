/*
 * Holds one administrator's state: roles, the linked user id, contact info, a display name derived
 * from the person name, and an archived flag. Every setter is private, so state changes only
 * through the constructor and the two Apply overloads. UserId, Name and ContactInfo validate in
 * their setters, so each assignment checks its value as it lands.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Aggregate
{
    using System.Collections.Generic;
    using Bratalor.Central.Cloud.Domain.Administrator.Aggregate.ValueObjects;
    using Bratalor.Central.Cloud.Domain.Administrator.Commands;
    using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
    using Bratalor.Central.Cloud.Domain.Administrator.Models;
    using Bratalor.Central.Cloud.Domain.Common;
    using ZettaVision.CloudCore.Domain;

    public class AdministratorAggregate : IAggregate
    {
        private string userId;
        private string name;
        private AdministratorContactInfoValueObject contactInfo;

        private AdministratorAggregate()
        {
        }

        [Identifier("Administrators")]
        public string Id { get; private set; }

        public IEnumerable<AdministratorRoleEnum> Roles { get; private set; }

        public string UserId
        {
            get
            {
                return this.userId;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(UserId));
                this.userId = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                this.name = value;
            }
        }

        public AdministratorContactInfoValueObject ContactInfo
        {
            get
            {
                return this.contactInfo;
            }

            private set
            {
                this.contactInfo = value ?? throw new ArgumentNullException(nameof(ContactInfo));
            }
        }

        public bool Archived { get; private set; }

        /// <summary>
        /// New administrators always start with Archived set to false. Name comes from
        /// FullNameCalculator applied to the contact info's person name, not from a separate input.
        /// </summary>
        public AdministratorAggregate(AdministratorIdentifier identifier, AdministratorCreateForAggregateRequest request)
        {
            this.Id = identifier.Id;
            this.Roles = request.Roles;
            this.UserId = request.UserId;
            this.ContactInfo = request.ContactInfo == null ? null : new AdministratorContactInfoValueObject(request.ContactInfo);
            this.Name = request.ContactInfo.PersonName != null ? FullNameCalculator.GetFullName(request.ContactInfo.PersonName) : null!;
            this.Archived = false;
        }

        /// <summary>
        /// Carries the current email over, so this path cannot change it. ContactInfo is replaced
        /// with a new value object, and Name is recomputed from the new person name so the two stay
        /// in step.
        /// </summary>
        public void Apply(AdministratorChangeRequest request)
        {
            this.Roles = request.Roles;
            this.ContactInfo = new AdministratorContactInfoValueObject(new AdministratorContactInfoModel()
            {
                Email = this.ContactInfo.Email,
                PersonName = request.PersonName,
            });
            this.Name = request.PersonName != null ? FullNameCalculator.GetFullName(request.PersonName) : null!;
            this.Archived = request.Archived;
        }

        /// <summary>
        /// Changes only the email: first and last name are copied into a fresh model, and Roles,
        /// Name and Archived are left alone, so Name still matches the unchanged person name.
        /// </summary>
        public void Apply(AdministratorChangeEmailRequest request)
        {
            this.ContactInfo = new AdministratorContactInfoValueObject(new AdministratorContactInfoModel 
            { 
                Email = request.Email,
                PersonName = new Common.Models.PersonNameSummaryModel
                {
                    FirstName = this.ContactInfo.PersonName.FirstName,
                    LastName = this.ContactInfo.PersonName.LastName
                }
            });
        }
    }
}
