/*
 * Holds the email address and date of an invitation's most recent sending, copied from a model,
 * with the email checked by EmailValidator when assigned.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Aggregate.ValueObjects
{
    public class InvitationLastSentValueObject
    {
        private InvitationLastSentValueObject() { }

        /// <summary>
        /// Create the last sent info
        /// </summary>
        /// <param name="model">Last sent info to create</param>
        public InvitationLastSentValueObject(InvitationLastSentModel model)
        {
            // Assigning Email runs its validating setter, so an invalid address makes the
            // constructor throw before Date is copied.
            Email = model.Email;
            Date = model.Date;
        }

        #region Last sent information
        private string email;
        public string Email
        {
            get { return email; }
            private set
            {
                EmailValidator.Validate(value, nameof(Email));
                email = value;
            }
        }
        /// <summary>
        /// Date is copied as given, with no check.
        /// </summary>
        public DateTime Date { get; private set; }
        #endregion
    }
}
