/*
 * A line item in a registration, copied from a create request with its checks in the setters: Id
 * and Name required, Quantity at least 1, Price at least zero. Name has a private setter, so it is
 * fixed once built, while the other setters are public and rerun their checks on every assignment.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.ValueObjects;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate.ValueObjects
{
    public class RegistrationItemValueObject
    {
        private string name;
        private string id;
        private decimal price;
        private long chargifyId;
        private int quantity;

        private RegistrationItemValueObject() { }

        public RegistrationItemValueObject(RegistrationItemCreateForAggregateRequest request)
        {
            Id = request.Id;
            ChargifyId = request.ChargifyId;
            Quantity = request.Quantity;
            Name = request.Name;
            Price = request.Price;
            // A missing image stays null rather than failing.
            HtmlImage = request.HtmlImage == null ? null : new ImageReferenceValueObject(request.HtmlImage);
        }

        public string Id
        {
            get => id;
            set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }
        /// <summary>
        /// No range check, so any value including 0 is accepted.
        /// </summary>
        public long ChargifyId
        {
            get => chargifyId;
            set
            {
                chargifyId = value;
            }
        }
        public int Quantity
        {
            get => quantity;
            set
            {
                // Example: 0 and -3 throw, 1 is the smallest value accepted.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Quantity must be a positive number.");
                }

                quantity = value;
            }
        }
        public string Name
        {
            get => name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }
        public decimal Price
        {
            get => price;
            set
            {
                // Zero passes, so free items are allowed; only negative prices throw.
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
