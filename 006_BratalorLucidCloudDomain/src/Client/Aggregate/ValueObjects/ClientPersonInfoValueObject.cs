/*
 * Wraps a client's name, gender, date of birth and pregnancy flag. Construction wraps the name and
 * date in their own value objects and then rejects a male client marked pregnant. The date of
 * birth is effectively required: a null model date leads to a null value object, which the setter
 * rejects. The aggregate relies on this when it computes the age of top-level clients.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Lucid.Cloud.Domain.Client.Aggregate.ValueObjects
{
    public class ClientPersonInfoValueObject
    {
        public ClientPersonInfoValueObject(ClientPersonInfoModel personInfo)
        {
            Name = new PersonNameValueObject(personInfo.Name);
            Gender = personInfo.Gender;
            // A null date gives a null value here, which the DateOfBirth setter turns into
            // ArgumentNullException.
            DateOfBirth = personInfo.DateOfBirth == null ? null : new DateValueObject(personInfo.DateOfBirth);
            Pregnant = personInfo.Pregnant;
            // Runs after both Gender and Pregnant are assigned, because it compares them. For
            // example, Male with Pregnant true throws, while Female with Pregnant true passes.
            ValidateGenderAndPregnant();
        }

        private ClientPersonInfoValueObject()
        {
        }

        private void ValidateGenderAndPregnant()
        {
            if (Gender == ClientGenderEnum.Male && Pregnant == true)
                throw new InvalidOperationException("Cannot be male and pregnant.");
        }

        public bool Pregnant { get; private set; }

        /// <summary>
        /// Client's name.
        /// </summary>
        public PersonNameValueObject Name { get; private set; }

        /// <summary>
        /// Client's gender.
        /// </summary>
        public ClientGenderEnum Gender { get; private set; }

        /// <summary>
        /// Client's date of birth.
        /// </summary>
        public DateValueObject DateOfBirth
        {
            get => dateOfBirth;
            private set => dateOfBirth = value ?? throw new ArgumentNullException(nameof(DateOfBirth));
        }

        private DateValueObject dateOfBirth;
    }
}
