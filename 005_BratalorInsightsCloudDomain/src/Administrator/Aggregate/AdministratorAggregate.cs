/*
 * Holds an administrator's id, roles, user id, contact info, full name and archived flag. These
 * change only through the public constructor and two Apply methods. The property setters guard
 * state: UserId and Name pass through RequiredStringValidator, and ContactInfo rejects null. The
 * constructor and the general change request recompute Name from the person name, while the email
 * change copies the existing first and last name and leaves Name untouched.
 */
using System;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Administrator.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Aggregate
{
    public class AdministratorAggregate: IAggregate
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
            get => this.userId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.UserId));
                this.userId = value;
            }
        }

        public string Name
        {
            get => this.name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Name));
                this.name = value;
            }
        }

        public AdministratorContactInfoValueObject ContactInfo
        {
            get => this.contactInfo;
            private set => this.contactInfo = value ?? throw new ArgumentNullException(nameof(this.ContactInfo));
        }

        public bool Archived { get; private set; }

        #region commands
        public AdministratorAggregate(AdministratorIdentifier identifier, AdministratorCreateForAggregateRequest request)
        {
            this.Id = identifier.Id;
            this.Roles = request.Roles;
            this.UserId = request.UserId;
            // A null request.ContactInfo reaches the setter as null and throws
            // ArgumentNullException. This means the PersonName read on the next line only runs
            // when contact info is present.
            this.ContactInfo = request.ContactInfo == null ? null : new AdministratorContactInfoValueObject(request.ContactInfo);
            this.Name = FullNameCalculator.GetFullName(request.ContactInfo.PersonName);
            this.Archived = false;
        }

        public void Apply(AdministratorChangeRequest request)
        {
            this.Roles = request.Roles;
            // Keeps the current email and replaces the person name. Archived is copied straight
            // from the request, so a change request can also set it back to false.
            this.ContactInfo = new AdministratorContactInfoValueObject(new AdministratorContactInfoModel
            {
                Email = this.ContactInfo.Email,
                PersonName = request.PersonName
            });
            this.Name = FullNameCalculator.GetFullName(request.PersonName);
            this.Archived = request.Archived;
        }

        public void Apply(AdministratorChangeEmailRequest request)
        {
            // Keeps the first and last name from the current contact info and swaps only the
            // email. This needs the current PersonName to be non-null, because the value object
            // allows a null one.
            this.ContactInfo = new AdministratorContactInfoValueObject(new AdministratorContactInfoModel
            {
                Email = request.Email,
                PersonName = new Common.Models.PersonNameModel
                {
                    FirstName = this.ContactInfo.PersonName.FirstName,
                    LastName = this.ContactInfo.PersonName.LastName
                }
            });
        }
        #endregion
    }
}
