/*
 * Administrator contact info that is set only through its constructor from a model. The email is
 * checked by EmailValidator only when non-empty. The person name is wrapped in its own value
 * object, or left null when the model has none.
 */
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Aggregate.ValueObjects
{
    public class AdministratorContactInfoValueObject
    {
        private string email;

        private AdministratorContactInfoValueObject()
        {

        }

        public AdministratorContactInfoValueObject(AdministratorContactInfoModel model)
        {
            this.Email = model.Email;
            this.PersonName = model.PersonName == null ? null : new PersonNameValueObject(model.PersonName);
        }

        public PersonNameValueObject PersonName { get; private set; }

        public string Email
        {
            get => this.email;
            private set
            {
                // Null or empty emails are stored as given without validation, so an administrator
                // can have no email.
                if (!string.IsNullOrEmpty(value))
                {
                    EmailValidator.Validate(value, nameof(this.Email));
                }
                this.email = value;
            }
        }
    }
}
