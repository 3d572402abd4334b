/*
 * Holds one email template's id, subject, body, placeholder keys and archived flag, and checks
 * them before they change. The public constructor and the first Apply run ValidateKey and
 * ValidateData before assigning anything, so a failed check leaves the object untouched. The
 * property setters then repeat the required-string check on each value. The archive-only Apply
 * sets just the flag and validates nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Aggregate
{
    public class EmailTemplateAggregate : IAggregate
    {
        private string id;
        private string subject;
        private string body;

        /// <summary>
        /// Runs none of the checks, so an instance made this way can hold any values.
        /// </summary>
        private EmailTemplateAggregate() { }

        [IdentifierAttribute("EmailTemplates")]
        public string Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                id = value;
            }
        }

        public string Subject
        {
            get { return subject; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Subject));
                subject = value;
            }
        }

        public string Body
        {
            get { return body; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Body));
                body = value;
            }
        }

        public IEnumerable<string> Placeholders { get; private set; }

        public bool Archived { get; private set; }

        /// <summary>
        /// Each placeholder must be a valid key and must appear as {{key}} in the subject or the
        /// body. A null or empty list passes once the subject and body checks succeed.
        /// </summary>
        void ValidateData(string subject, string body, IEnumerable<string> placeholders)
        {
            RequiredStringValidator.Validate(subject, "subject");
            RequiredStringValidator.Validate(body, "body");

            if (placeholders == null || !placeholders.Any())
            {
                return;
            }

            foreach (string placeholder in placeholders)
            {
                this.ValidateKey(placeholder, $"placeholder '{placeholder}'");

                // The doubled braces in the interpolated string produce literal ones, so the
                // placeholder "name" gives "{{name}}".
                string placeholderInText = $"{{{{{placeholder}}}}}";

                bool wasAnyPlaceholderFound = false;
                if (!string.IsNullOrEmpty(subject) && subject.Contains(placeholderInText))
                {
                    wasAnyPlaceholderFound = true;
                }

                if (!string.IsNullOrEmpty(body) && body.Contains(placeholderInText))
                {
                    wasAnyPlaceholderFound = true;
                }

                if (!wasAnyPlaceholderFound)
                {
                    throw new InvalidOperationException($"placeholder '{placeholder}' was not found in the subject or body");
                }
            }
        }

        void ValidateKey(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);

            // Accepts only lowercase ASCII letters and digits, so "order42" passes while "Order42"
            // and "order-42" throw.
            var regex = new Regex("^[a-z0-9]*$");
            if (!regex.IsMatch(value))
            {
                throw new InvalidOperationException($"{paramName} cannot be have characters other than lower case letters and numbers");
            }

            // The length cap is checked after the pattern, so a 101-character lowercase key fails
            // here.
            if (value.Length > 100)
            {
                throw new InvalidOperationException($"{paramName} cannot be longer than 100 characters");
            }
        }

        public EmailTemplateAggregate(EmailTemplateIdentifier identifier, EmailTemplateAddForAggregateRequest request)
        {
            // Only the id goes through ValidateKey. Apply never checks it again because Id is set
            // only in this constructor.
            this.ValidateKey(identifier.Id, nameof(identifier.Id));
            this.ValidateData(request.Subject, request.Body, request.Placeholders);

            this.Id = identifier.Id;
            this.Subject = request.Subject;
            this.Body = request.Body;
            this.Placeholders = request.Placeholders;
        }

        /// <summary>
        /// Replaces subject, body and placeholders wholesale and also overwrites Archived, so
        /// callers must pass the current flag to keep it.
        /// </summary>
        public void Apply(EmailTemplateChangeForAggregateRequest request)
        {
            this.ValidateData(request.Subject, request.Body, request.Placeholders);

            this.Subject = request.Subject;
            this.Body = request.Body;
            this.Placeholders = request.Placeholders;
            this.Archived = request.Archived;
        }

        /// <summary>
        /// Changes only the archived flag; subject, body and placeholders stay as they are.
        /// </summary>
        public void Apply(EmailTemplateChangeArchivedRequest request)
        {
            this.Archived = request.Archived;
        }
    }
}
