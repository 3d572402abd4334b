/*
 * Holds one email template: an id, a subject, a body, the placeholder names it uses and an
 * archived flag. Every change is checked before it is stored. The public constructor builds a new
 * template, and the two Apply overloads change an existing one. The constructor and the full
 * change both run ValidateData before assigning anything, while the archive-only change just sets
 * the flag. Each placeholder name must contain only letters and digits, be at most 100 characters
 * long, and appear as {{name}} in the subject or the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Aggregate
{
    public class EmailTemplateAggregate : IAggregate
    {
        private string id;
        private string subject;
        private string body;

        /// <summary>
        /// Private, so code outside the class can only get an instance through the validating
        /// constructor.
        /// </summary>
        private EmailTemplateAggregate() { }

        [Identifier("EmailTemplates")]
        public string Id
        {
            get => id;
            // Private setters run the required-string check on every assignment, including the
            // ones made from inside this class.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }
        public string Subject
        {
            get => subject;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Subject));
                subject = value;
            }
        }
        public string Body
        {
            get => body;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Body));
                body = value;
            }
        }
        public IEnumerable<string> Placeholders { get; private set; }
        public bool Archived { get; private set; }

        private void ValidateData(string subject, string body, IEnumerable<string> placeholders)
        {
            RequiredStringValidator.Validate(subject, nameof(subject));
            RequiredStringValidator.Validate(body, nameof(body));

            // A null or empty placeholder list ends the checks here, so a template without
            // placeholders only needs a subject and a body.
            if (placeholders == null || !placeholders.Any()) { return; }

            foreach (var placeholder in placeholders)
            {
                ValidateKey(placeholder, $"placeholder '{placeholder}'");

                // The braces are escaped, so for placeholder "name" this builds the literal token
                // "{{name}}".
                string placeHolderString = $"{{{{{placeholder}}}}}";
                bool placeHolderWasFound = false;
                if (!String.IsNullOrEmpty(subject) && subject.Contains(placeHolderString))
                {
                    placeHolderWasFound = true;
                }
                if (!string.IsNullOrEmpty(body) && body.Contains(placeHolderString))
                {
                    placeHolderWasFound = true;
                }
                // A name is accepted if its token occurs in either text. For example, "city"
                // throws when the subject is "Hi {{name}}" and the body has no "{{city}}".
                if (!placeHolderWasFound)
                {
                    throw new InvalidOperationException($"placeholder '{placeholder}' was not found in the subject or body");
                }
            }
        }
        private void ValidateKey(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);
            // The pattern allows only ASCII letters of either case and digits, so "first_name" or
            // "first name" is rejected.
            Regex r = new Regex("^[a-zA-Z0-9]*$");
            if (!r.IsMatch(value))
            {
                throw new InvalidOperationException($"{paramName} cannot be have characters other than lower case letters and numbers");
            }
            // Length is checked after the pattern, so a 101-character name made only of letters
            // fails here.
            if (value.Length > 100)
            {
                throw new InvalidOperationException($"{paramName} cannot be longer than 100 characters");
            }
        }
        /// <summary>
        /// The id goes through the same key rules as placeholder names, and the data is validated
        /// before any property is set. Archived starts as false.
        /// </summary>
        public EmailTemplateAggregate(EmailTemplateIdentifier identifier, EmailTemplateAddForAggregateRequest request)
        {
            ValidateKey(identifier.Id, nameof(identifier.Id));
            this.ValidateData(request.Subject, request.Body, request.Placeholders);

            this.Id = identifier.Id;
            this.Subject = request.Subject;
            this.Body = request.Body;
            this.Placeholders = request.Placeholders;
        }

        /// <summary>
        /// All checks run before the first assignment, so a placeholder that fails leaves the
        /// stored subject, body and placeholders as they were. The id is never changed here.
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
        /// Changes only the flag and runs no validation of subject, body or placeholders.
        /// </summary>
        public void Apply(EmailTemplateChangeArchivedRequest request)
        {
            this.Archived = request.Archived;
        }
    }
}
