/*
 * Holds the shipping choice for a registration: method, address, addressee, phone and hand cradle
 * serial number. The constructor assigns every field through its setter first and then checks the
 * rules for delivery, meaning a method whose PickUp is false: phone, addressee and address are
 * required and no serial number may be given. A pick-up method adds no further rules. The Method
 * setter validates the shipping method summary itself before storing it.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Address.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate.ValueObjects
{

    public class RegistrationShippingValueObject
    {
        private ShippingMethodSummaryModel method;
        private StreetAddressValueObject address;
        private string addressee;
        private string phone;
        private string handCradleSerialNumber;

        private RegistrationShippingValueObject() { }

        /// <summary>
        /// Method is assigned first, so a null or invalid method throws before any other field is
        /// read.
        /// </summary>
        public RegistrationShippingValueObject(RegistrationShippingModel model)
        {
            Method = model.Method;
            Address = model.Address == null ? null : new StreetAddressValueObject(model.Address);
            Addressee = model.Addressee;
            Phone = model.Phone;
            HandCradleSerialNumber = model.HandCradleSerialNumber;

            // These checks read the stored properties, so they see the serial number after
            // normalization; an empty serial number was already turned into null and passes.
            if(!Method.PickUp)
            {
                if(string.IsNullOrEmpty(Phone))
                {
                    throw new InvalidOperationException("Phone is required if pick up is false");
                }

                if(string.IsNullOrEmpty(Addressee))
                {
                    throw new InvalidOperationException("Addressee is required if pick up is false");
                }

                if(Address == null)
                {
                    throw new InvalidOperationException("Address is required if pick up is false");
                }

                if(HandCradleSerialNumber != null)
                {
                    throw new InvalidOperationException("HandCradleSerialNumber must be empty if pick up is false");
                }
            }
        }

        /// <summary>
        /// Requires Id and Name, and rejects a zero for either of the two external ids, a negative
        /// Price, and a MinimumDays or MaximumDays below 1.
        /// </summary>
        public ShippingMethodSummaryModel Method
        {
            get => method;
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Method));
                }
                RequiredStringValidator.Validate(value.Id, nameof(ShippingMethodSummaryModel.Id));
                RequiredStringValidator.Validate(value.Name, nameof(ShippingMethodSummaryModel.Name));

                if (value.ChargifyComponentId == 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(value.ChargifyComponentId)} cannot be 0.");
                }

                if (value.ChargifyPricePointId == 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(value.ChargifyPricePointId)} cannot be 0.");
                }

                if (value.Price < 0m)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(value.Price)} cannot be negative.");
                }

                if (value.MinimumDays <= 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(value.MinimumDays)} must be greater than 0.");
                }

                if (value.MaximumDays <= 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(value.MaximumDays)} must be greater than 0.");
                }
                method = value;
            }
        }

        /// <summary>
        /// Null is allowed here; it is rejected only by the delivery check in the constructor.
        /// </summary>
        public StreetAddressValueObject Address
        {
            get => address;
            private set
            {
                address = value;
            }
        }

        /// <summary>
        /// The delivery rules run only in the constructor, so changing this later through the
        /// public setter does not re-run them.
        /// </summary>
        public string Addressee
        {
            get => addressee;
            set
            {
                addressee = value;
            }
        }

        public string Phone
        {
            get => phone;
            set
            {
                phone = value;
            }
        }

        /// <summary>
        /// Empty input is stored as null; anything else is replaced by the value
        /// HandCradleSerialNumberValidator returns.
        /// </summary>
        public string HandCradleSerialNumber
        {
            get => handCradleSerialNumber;
            set
            {
                if(string.IsNullOrEmpty(value))
                {
                    handCradleSerialNumber = null;
                    return;
                }

                handCradleSerialNumber = HandCradleSerialNumberValidator.NormalizeAndValidate(value);
            }
        }
    }

}
