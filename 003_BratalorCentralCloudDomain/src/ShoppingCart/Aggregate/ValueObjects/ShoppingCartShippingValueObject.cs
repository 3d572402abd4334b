/*
 * Holds the shipping choice of a shopping cart: method, street address, addressee, phone and
 * drop-ship flag. The setters validate each value, so an instance built through the public
 * constructor never holds a null method or address. The constructor copies a
 * ShoppingCartShippingModel through those setters, so an invalid field throws before the object is
 * returned.
 */
using System;
using Bratalor.Address.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.ValueObjects
{
    /// <summary>
    /// Represents a ShoppingCart Shipping Info
    /// </summary>
    public class ShoppingCartShippingValueObject
    {
        ShippingMethodSummaryModel method;
        StreetAddressValueObject address;
        string addressee;
        string phone;
        /// <summary>
        /// Reachable only inside the class, this constructor leaves method, address, addressee and
        /// phone null and skips every setter check.
        /// </summary>
        ShoppingCartShippingValueObject()
        {
            DropShip = false;
        }

        /// <summary>
        /// Creates a instance of <see cref="ShoppingCartShippingValueObject"/>.
        /// </summary>
        /// <param name="model">The model used to crate this instance.</param>
        public ShoppingCartShippingValueObject(ShoppingCartShippingModel model)
        {
            // The setters run in this order, so a bad Method throws before Address, Addressee or
            // Phone is looked at.
            Method = model.Method;
            // A null model address maps to null, which the Address setter then rejects with
            // ArgumentNullException.
            Address = model.Address == null ? null : new StreetAddressValueObject(model.Address);
            Addressee = model.Addressee;
            Phone = model.Phone;
            DropShip = model.DropShip;
        }

        /// <summary>
        /// Gets the shipping method.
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

                RequiredStringValidator.Validate(value.Id, nameof(Method.Id));
                RequiredStringValidator.Validate(value.Name, nameof(Method.Name));

                // Only zero is rejected for the two Chargify ids.
                if (value.ChargifyComponentId == 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(Method.ChargifyComponentId)} cannot be 0.");
                }

                if (value.ChargifyPricePointId == 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(Method.ChargifyPricePointId)} cannot be 0.");
                }

                // A price of 0 passes; -0.01 throws.
                if (value.Price < 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(Method.Price)} cannot be negative.");
                }

                // Each bound must be at least 1; no check compares MinimumDays with MaximumDays.
                if (value.MinimumDays <= 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(Method.MinimumDays)} must be greater than 0.");
                }

                if (value.MaximumDays <= 0)
                {
                    throw new ArgumentOutOfRangeException($"{nameof(Method.MaximumDays)} must be greater than 0.");
                }

                // The field is assigned only after every check passes, so a rejected value leaves
                // the previous method in place.
                method = value;
            }
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        public StreetAddressValueObject Address
        {
            get => address;
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Address));
                }

                address = value;
            }
        }

        /// <summary>
        /// The Addressee, name of the person to recevie the cart shipping.
        /// </summary>
        public string Addressee
        {
            get => addressee;
            // The setter is public, so Addressee can change after construction, but each new value
            // is validated again before it is stored.
            set
            {
                RequiredStringValidator.Validate(value, nameof(Addressee));
                addressee = value;
            }
        }

        /// <summary>
        /// The phone of the person to recevie the cart shipping.
        /// </summary>
        public string Phone
        {
            get => phone;
            set
            {
                RequiredStringValidator.Validate(value, nameof(Phone));
                phone = value;
            }
        }

        /// <summary>
        /// Drop ship flag.
        /// </summary>
        public bool DropShip { get; set; }
    }
}
