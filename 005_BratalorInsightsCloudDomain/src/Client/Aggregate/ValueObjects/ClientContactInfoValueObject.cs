/*
 * Holds a client's email, phone and optional street address, built from a ClientContactInfoModel;
 * only the email is validated.
 */
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects
{
    public class ClientContactInfoValueObject
    {
        private string phone;
        private string email;
        private StreetAddressValueObject address;

        private ClientContactInfoValueObject()
        {
        }

        public ClientContactInfoValueObject(ClientContactInfoModel model)
        {
            // Email is assigned first, so an invalid email throws before Phone or Address are set.
            this.Email = model.Email;
            this.Phone = model.Phone;
            this.Address = model.Address == null ? null : new StreetAddressValueObject(model.Address);
        }

        public string Email
        {
            get
            {
                return email;
            }
            private set
            {
                // Null skips EmailValidator, so an email is optional at this level;
                // ClientAggregate decides when one is required.
                if (value != null)
                {
                    EmailValidator.Validate(value, nameof(Email));
                }

                email = value;
            }
        }

        public string Phone
        {
            get
            {
                return phone;
            }
            private set
            {
                phone = value;
            }
        }

        public StreetAddressValueObject Address
        {
            get
            {
                return address;
            }
            // Unlike Email and Phone, this setter is public, so Address can be replaced after
            // construction.
            set
            {
                address = value;
            }
        }
    }
}
