/*
 * Holds the customer details gathered during a registration. It is built either from a stored
 * customer model, which also supplies Id, DefaultAddress and BlockedAlreadyOwnsProduct, or from a
 * change request, which leaves those three null. Later changes go through Apply, which overwrites
 * only the personal fields. The checks live in the property setters: Name must be present, Email
 * is normalized by EmailValidator, and MedicalCredentials rejects the None and Other names.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Address.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate.Entities
{
    public class RegistrationCustomerEntity
    {
        private PersonNameSummaryValueObject name;
        private string email;
        private string id;
        private Customer.Models.CustomerMetadataMedicalCredentialsModel medicalCredentials;

        private RegistrationCustomerEntity() { }

        /// <summary>
        /// Id and DefaultAddress are set before the BlockedAlreadyOwnsProduct check, so that check
        /// throws ArgumentNullException before any personal field is touched.
        /// </summary>
        public RegistrationCustomerEntity(RegistrationCustomerModel model)
        {
            Id = model.Id;
            DefaultAddress = model.DefaultAddress == null ? null : new StreetAddressValueObject(model.DefaultAddress);
            
            if (!model.BlockedAlreadyOwnsProduct.HasValue)
            {
                throw new ArgumentNullException(nameof(model.BlockedAlreadyOwnsProduct));
            }

            BlockedAlreadyOwnsProduct = model.BlockedAlreadyOwnsProduct;
            // A null model name maps to null, which the Name setter rejects, so a model without a
            // name also fails construction.
            Name = model.Name == null ? null : new PersonNameSummaryValueObject(model.Name);
            Gender = model.Gender;
            DateOfBirth = model.DateOfBirth == null
                                ? null
                                : new DateValueObject(model.DateOfBirth);
            TimeZoneId = model.TimeZoneId;
            Email = model.Email;
            Phone = model.Phone;
            MedicalCredentials = model.MedicalCredentials;
        }

        /// <summary>
        /// Clears the model-only fields, then reuses Apply so a new customer passes the same checks
        /// as a later change.
        /// </summary>
        public RegistrationCustomerEntity(RegistrationChangeCustomerRequest request)
        {
            Id = null;
            DefaultAddress = null;
            BlockedAlreadyOwnsProduct = null;

            Apply(request);
        }

        /// <summary>
        /// Replaces all seven personal fields, copying nulls too, so omitting Name throws; fields
        /// are assigned in order, so a failure in Email or MedicalCredentials leaves Name, Gender,
        /// DateOfBirth and TimeZoneId already changed.
        /// </summary>
        public void Apply(RegistrationChangeCustomerRequest request)
        {
            Name = request.Name == null ? null : new PersonNameSummaryValueObject(request.Name);
            Gender = request.Gender;
            DateOfBirth = request.DateOfBirth == null ? null : new DateValueObject(request.DateOfBirth);
            TimeZoneId = request.TimeZoneId;
            Email = request.Email;
            Phone = request.Phone;
            MedicalCredentials = request.MedicalCredentials;
        }

        /// <summary>
        /// Empty strings are stored as null, so a null check is enough to tell whether the customer
        /// has an id.
        /// </summary>
        public string Id
        {
            get => id;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    id = null;
                    return;
                }
                id = value;
            }
        }
        public PersonNameSummaryValueObject Name
        {
            get => name;
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Name));
                }
                name = value;
            }
        }
        /// <summary>
        /// Stores the normalized form returned by EmailValidator rather than the raw input.
        /// </summary>
        public string Email
        {
            get => email;
            private set => email = EmailValidator.NormalizeAndValidate(value, nameof(Email));
        }
        public bool? BlockedAlreadyOwnsProduct { get; set; }
        public string Phone { get; private set; }
        public GenderEnum? Gender { get; set; }
        public DateValueObject DateOfBirth { get; set; }
        public string TimeZoneId { get; set; }
        public StreetAddressValueObject DefaultAddress { get; set; }

        /// <summary>
        /// Null clears the credentials; otherwise Name is required and compared by exact,
        /// case-sensitive string equality with the enum member names None and Other.
        /// </summary>
        public CustomerMetadataMedicalCredentialsModel MedicalCredentials
        {
            get => medicalCredentials;
            set
            {
                if (value != null)
                {
                    RequiredStringValidator.Validate(value.Name, $"{nameof(MedicalCredentials)}.{nameof(CustomerMetadataMedicalCredentialsModel.Name)}");

                    if (value.Name == nameof(CustomerMetadataMedicalCredentialsNameEnum.None))
                    {
                        throw new ArgumentException($"{nameof(MedicalCredentials)}.{nameof(CustomerMetadataMedicalCredentialsModel.Name)} cannot be set to '{nameof(CustomerMetadataMedicalCredentialsNameEnum.None)}'");
                    }

                    if (value.Name == nameof(CustomerMetadataMedicalCredentialsNameEnum.Other))
                    {
                        throw new ArgumentException($"{nameof(MedicalCredentials)}.{nameof(CustomerMetadataMedicalCredentialsModel.Name)} cannot be set to '{nameof(CustomerMetadataMedicalCredentialsNameEnum.Other)}'");
                    }
                }

                medicalCredentials = value;
            }
        }
    }
}
