/*
 * Holds a client's name, gender and required date of birth. The name and birth date from the
 * ClientPersonInfoModel each become their own value object.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects
{
    public class ClientPersonInfoValueObject
    {
        private DateValueObject dateOfBirth;

        private ClientPersonInfoValueObject() {}

        public ClientPersonInfoValueObject(ClientPersonInfoModel personInfo) 
        {
            this.Name = new PersonNameValueObject(personInfo.Name);

            this.Gender = personInfo.Gender;

            // A null date is passed on as null, so the DateOfBirth setter throws
            // ArgumentNullException; person info without a birth date cannot be built.
            this.DateOfBirth = personInfo.DateOfBirth == null ? null : new DateValueObject(personInfo.DateOfBirth);
        }

        public PersonNameValueObject Name { get; private set; }

        public ClientGenderEnum Gender { get; private set; }

        public DateValueObject DateOfBirth {
            get 
            {
                return this.dateOfBirth;
            }
            private set
            {
                this.dateOfBirth = value ?? throw new ArgumentNullException("DateOfBirth");
            }
        }
    }
}
