/*
 * Holds a prospective client's email and person name as a value object built from
 * InvitationClientProspectModel. The email passes through EmailValidator on every assignment, and
 * the name model is wrapped in a PersonNameValueObject.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Aggregate.ValueObjects
{
    public class InvitationClientProspectValueObject
    {
        private string email;
        private PersonNameValueObject name;

        /// <summary>
        /// Creates an instance without a model, so neither validator runs.
        /// </summary>
        private InvitationClientProspectValueObject()
        {
        }

        public InvitationClientProspectValueObject(InvitationClientProspectModel model)
        {
            Email = model.Email;
            Name = (model.Name == null ? null : new PersonNameValueObject(model.Name));
        }

        public string Email
        {
            get { return email; }
            private set
            {
                EmailValidator.Validate(value, nameof(Email));
                email = value;
            }
        }

        public PersonNameValueObject Name
        {
            get { return name; }
            set
            {
                // Rejects null with ArgumentNullException. Unlike Email, this setter is public.
                name = value ?? throw new ArgumentNullException(nameof(Name));
            }
        }
    }
}
