/*
 * Describes who referred a registration: name, email, phone, customer id, referral code and
 * source, copied from a change request. Name is required, Email is optional but normalized when
 * given, and the rest are stored as received with no checks; all setters are private, so values
 * are fixed after construction.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate.ValueObjects
{
    public class RegistrationReferralValueObject
    {
        private PersonNameSummaryValueObject name;
        private string email;
        private string phone;

        /// <summary>
        /// Defaults Source to Customer; the public constructor always overwrites it from the
        /// request.
        /// </summary>
        private RegistrationReferralValueObject()
        {
            Source = RegistrationReferralSourceEnum.Customer;
        }

        public RegistrationReferralValueObject(RegistrationReferralChangeForAggregateRequest model)
        {
            // A null request name maps to null, which the Name setter rejects with
            // ArgumentNullException.
            Name = model.Name == null ? null : new PersonNameSummaryValueObject(model.Name);
            Email = model.Email;
            Phone = model.Phone;
            CustomerId = model.CustomerId;
            ReferralCode = model.ReferralCode;
            Source = model.Source;
        }

        public PersonNameSummaryValueObject Name
        {
            get => name;
            private set
            {
                if(value == null)
                {
                    throw new ArgumentNullException(nameof(Name));
                }

                name = value;
            }
        }
        public string Email
        {
            get => email;
            private set
            {
                // Empty input is stored as null without calling EmailValidator; anything else is
                // replaced by its normalized form.
                if(string.IsNullOrEmpty(value))
                {
                    email = null;
                    return;
                }

                email = EmailValidator.NormalizeAndValidate(value, nameof(Email));
            }
        }
        public string Phone
        {
            get => phone;
            private set
            {
                phone = value; 
            }
        }
        public string CustomerId { get; private set; }
        public string ReferralCode { get; private set; }
        public RegistrationReferralSourceEnum Source { get; private set; }
    }
}
