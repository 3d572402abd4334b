/*
 * Builds one cart line from a ShoppingCartItemCreateForAggregateRequest, and each setter checks
 * its value, so a bad request throws during construction. Id and Name must pass
 * RequiredStringValidator, Quantity must be positive and Price must not be negative. ChargifyId
 * and HtmlImage are copied without checks.
 */
namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.ValueObjects
{
    using System;
    using Commands.Requests;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.ValueObjects;

    public class ShoppingCartItemValueObject
    {
        private string name;
        private string id;
        private decimal price;
        private long chargifyId;
        private int quantity;

        /// <summary>
        /// Creates an empty instance without running any setter validation.
        /// </summary>
        private ShoppingCartItemValueObject()
        {
        }

        public ShoppingCartItemValueObject(ShoppingCartItemCreateForAggregateRequest model)
        {
            // Id is validated first, so a bad Id throws before the other fields are checked.
            Id = model.Id;
            ChargifyId = model.ChargifyId;
            Quantity = model.Quantity;
            Name = model.Name;
            Price = model.Price;
            HtmlImage = model.HtmlImage == null ? null : new ImageReferenceValueObject(model.HtmlImage);
        }

        public string Id
        {
            get { return id; }
            set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public long ChargifyId
        {
            get { return chargifyId; }
            set
            {
                chargifyId = value;
            }
        }

        public int Quantity
        {
            get { return quantity; }
            set
            {
                // Zero or any negative quantity throws; 1 is the smallest accepted.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Quantity must be a positive number.");
                }

                quantity = value;
            }
        }

        public string Name
        {
            get { return name; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }

        public decimal Price
        {
            get { return price; }
            set
            {
                // A price of zero is accepted; only values below zero throw.
                if (value < 0m)
                {
                    throw new ArgumentOutOfRangeException("Price must not be negative.");
                }

                price = value;
            }
        }

        public ImageReferenceValueObject HtmlImage { get; set; }
    }
}
