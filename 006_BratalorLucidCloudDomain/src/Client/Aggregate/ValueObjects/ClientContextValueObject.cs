/*
 * Holds an optional gender and an optional age in years as a double, copied from a
 * ClientContextModel. The only rule is that a present age cannot be negative, so null and 0 are
 * accepted.
 */
using System;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Aggregate.ValueObjects
{
    public class ClientContextValueObject
    {
        public ClientContextValueObject(ClientContextModel model)
        {
            Gender = model.Gender;
            Age = model.Age;
        }

        private ClientContextValueObject()
        {
        }

        /// <summary>
        /// Client's gender. Nullable due to clients might not have it filled out yet.
        /// </summary>
        public ClientGenderEnum? Gender { get; private set; }

        public double? Age
        {
            get => age;
            private set
            {
                // For example, -1 throws ArgumentException, while 0.5 and null are stored as
                // given.
                if (value.HasValue && value < 0)
                    throw new ArgumentException("Age cannot be negative.");

                age = value;
            }
        }

        private double? age;
    }
}
