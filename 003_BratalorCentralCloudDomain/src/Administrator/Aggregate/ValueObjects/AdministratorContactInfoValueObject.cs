/*
 * Wraps an administrator's email and person name as a value object built from a contact-info
 * model. Its setters are private, so both values are fixed after construction and are changed by
 * creating a new instance.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Aggregate.ValueObjects
{
    using Bratalor.Central.Cloud.Domain.Administrator.Models;
    using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
    using Bratalor.Central.Cloud.Domain.Common.Validators;

    public class AdministratorContactInfoValueObject
    {
        private string email;
        private PersonNameSummaryValueObject personName;

        private AdministratorContactInfoValueObject()
        {
        }

        public AdministratorContactInfoValueObject(AdministratorContactInfoModel model)
        {
            this.Email = model.Email;
            this.PersonName = model.PersonName == null ? null : new PersonNameSummaryValueObject(model.PersonName);
        }

        public PersonNameSummaryValueObject PersonName
        {
            get
            {
                return this.personName;
            }

            private set
            {
                // Rejects null, so an instance made by the public constructor always carries a
                // person name or fails to build.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(PersonName));
                }

                this.personName = value;
            }
        }

        public string Email
        {
            get
            {
                return this.email;
            }

            private set
            {
                // A null or empty email is stored without checks; only a non-empty value goes
                // through EmailValidator.
                if (!string.IsNullOrEmpty(value))
                {
                    EmailValidator.Validate(value, nameof(Email));
                }

                this.email = value;
            }
        }
    }
}
