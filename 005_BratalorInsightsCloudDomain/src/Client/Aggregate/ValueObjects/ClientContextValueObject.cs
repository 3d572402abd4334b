/*
 * Holds an optional gender and an optional age taken from a ClientContextModel.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects
{
    public class ClientContextValueObject
    {
        private double? age;

        private ClientContextValueObject()
        {
        }

        public ClientContextValueObject(ClientContextModel model)
        {
            this.Gender = model.Gender;
            this.Age = model.Age;
        }

        /// <summary>
        /// Nullable, so a context can omit gender, unlike ClientPersonInfoValueObject.Gender.
        /// </summary>
        public ClientGenderEnum? Gender { get; private set; }

        public double? Age
        {
            get
            {
                return age;
            }
            private set
            {
                // Null is allowed and zero passes; only a value below zero, such as -1, throws.
                if (value.HasValue && value.Value < 0)
                {
                    throw new ArgumentException("Age cannot be negative.");
                }

                age = value;
            }
        }
    }
}
