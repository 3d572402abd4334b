/*
 * Holds the customer details of an account and keeps them valid on every assignment. Identifiers
 * must be non-empty strings, and the name must be present and is wrapped in PersonNameValueObject.
 * The email passes through EmailValidator, and the field stores the normalized result. The public
 * constructor copies a model, and Apply replaces the editable fields from a change request while
 * Id and UserId keep their constructed values.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;
using System;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Account.Aggregate.Entities
{
    public class AccountCustomerEntity
    {
        private string id;
        /// <summary>
        /// Runs no setter, so an instance created here skips every validation rule.
        /// </summary>
        private AccountCustomerEntity()
        {
        }

        public AccountCustomerEntity(AccountCustomerModel model)
        {
            // Id and UserId are validated first, so a blank one throws before any other field is
            // set.
            Id = model.Id;
            UserId = model.UserId;
            Name = model.Name != null ? new PersonNameValueObject(model.Name) : null;
            Email = model.Email;
            Phone = model.Phone;
            Company = model.Company;
            ReferralCode = model.ReferralCode;
        }

        public void Apply(AccountChangeCustomerRequest request)
        {
            Name = request.Name != null ? new PersonNameValueObject(request.Name) : null;
            Email = request.Email;
            Phone = request.Phone;
            Company = request.Company;
            ReferralCode = request.ReferralCode;
        }

        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        private string userId;

        public string UserId
        {
            get => userId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(UserId));
                userId = value;
            }
        }

        private PersonNameValueObject name;

        public PersonNameValueObject Name
        {
            get => name;
            private set
            {
                // A null name from the model or the request ends here as ArgumentNullException.
                if (value == null) throw new ArgumentNullException(nameof(Name));
                name = value;
            }
        }

        private string email;

        public string Email
        {
            get => email;
            set => email = EmailValidator.NormalizeAndValidate(value, nameof(Email));
        }

        public string Phone { get; private set; }

        public string Company { get; private set; }

        public string ReferralCode { get; private set; }
    }
}
