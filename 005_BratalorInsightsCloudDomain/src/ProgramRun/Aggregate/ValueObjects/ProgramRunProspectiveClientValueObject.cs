using System;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate.ValueObjects
{
    /// <summary>
    /// Program run presective client.
    /// </summary>
    public class ProgramRunProspectiveClientValueObject
    {
        private string email;
        private PersonNameValueObject name;

        private ProgramRunProspectiveClientValueObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramRunProspectiveClientValueObject" /> class.
        /// </summary>
        /// <param name="model">Prospective client model.</param>
        public ProgramRunProspectiveClientValueObject(ProgramRunProspectiveClientModel model)
        {
            // Email goes through the email validator, so an invalid address fails construction of
            // the value object.
            Email = model.Email;
            // A missing name is passed on as null, and the Name setter throws
            // ArgumentNullException, so both email and name are required.
            Name = model.Name != null
                ? new PersonNameValueObject(model.Name)
                : null;
        }

        /// <summary>
        /// Gets the email.
        /// </summary>
        public string Email
        {
            get => email;
            private set
            {
                EmailValidator.Validate(value, nameof(Email));
                email = value;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public PersonNameValueObject Name
        {
            get => name;
            // Null is rejected, so once a prospective client exists it always has a name.
            set => name = value ?? throw new ArgumentNullException(nameof(Name));
        }
    }
}
