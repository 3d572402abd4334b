using System;
using System.Linq;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using Bratalor.Address.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.Entities
{
    /// <summary>
    ///Represents an Entity ShoppingCartCustomer
    /// </summary>
    public class ShoppingCartCustomerEntity
    {
        PersonNameSummaryValueObject name;
        string email;
        string id;

        /// <summary>
        /// Private parameterless constructor bypasses all setter checks, leaving Name and Email
        /// unset.
        /// </summary>
        ShoppingCartCustomerEntity() { }

        /// <summary>
        /// Create object
        /// </summary>
        /// <param name="model">The model instance.</param>
        public ShoppingCartCustomerEntity(ShoppingCartCustomerModel model)
        {
            Id = model.Id;
            // A null model name still reaches the Name setter, which throws, so a name is always
            // required.
            Name = model.Name == null ? null : new PersonNameSummaryValueObject(model.Name);
            Email = model.Email;
            Phone = model.Phone;
            DefaultAddress = model.DefaultAddress == null ? null: new StreetAddressValueObject(model.DefaultAddress);
        }

        /// <summary>
        /// Create object using the request to change the customer.
        /// </summary>
        /// <param name="request">The contains all teh contact information next from 'Ship to:'.</param>
        public ShoppingCartCustomerEntity(ShoppingCartChangeCustomerRequest request)
        {
            // A customer built from a change request has no identifier and no default address
            // until one is set later.
            Id = null;
            Name = request.Name == null ? null : new PersonNameSummaryValueObject(request.Name);
            Email = request.Email;
            Phone = request.Phone;
            DefaultAddress = null;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public string Id
        {
            get => id;
            private set
            {
                // Empty strings are stored as null, so callers only need to test Id for null.
                if (string.IsNullOrEmpty(value))
                {
                    id = null;
                    return;
                }

                id = value;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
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
        /// Gets the email.
        /// </summary>
        public string Email
        {
            get => email;
            private set
            {
                // The stored email is the normalized form returned by the validator, not the raw
                // input.
                email = EmailValidator.NormalizeAndValidate(value, nameof(Email));
            }
        }

        /// <summary>
        /// Gets the phone number.
        /// </summary>
        public string Phone { get; private set; }

        /// <summary>
        /// Default address
        /// </summary>
        public StreetAddressValueObject DefaultAddress { get; set; }

        /// <summary>
        /// Apply the requested customer change.
        /// </summary>
        /// <param name="request">The request.</param>
        public void Apply(ShoppingCartChangeCustomerRequest request)
        {
            // Name is assigned before Email, so an invalid email after a valid name leaves the new
            // name applied while the email stays unchanged.
            Name = request.Name == null ? null : new PersonNameSummaryValueObject(request.Name);
            Email = request.Email;
            Phone = request.Phone;
        }
    }
}
