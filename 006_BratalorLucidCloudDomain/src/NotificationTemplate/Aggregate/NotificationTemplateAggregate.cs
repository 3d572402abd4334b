/*
 * Models a notification template as an aggregate. Its subject and body must pass validation, and
 * each placeholder name must be a short lower-case key that appears as a {{name}} token in the
 * subject, body or HTML body. The creating constructor and Apply run the same checks before they
 * assign anything, so a rejected request leaves no half-updated state. Id is fixed at creation,
 * and only Apply can change Archived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Aggregate
{
    public class NotificationTemplateAggregate : IAggregate
    {
        private string id;

        private string subject;

        private string body;

        /// <summary>
        /// Builds an instance without running any validation; every other path goes through the
        /// checks below.
        /// </summary>
        private NotificationTemplateAggregate()
        {
        }

        [IdentifierAttribute(collectionName: "NotificationTemplates")]
        public string Id
        {
            get { return id; }
            private set
            {
                value.Validate(nameof(Id));
                id = value;
            }
        }

        public string Subject
        {
            get { return subject; }
            private set
            {
                value.Validate(nameof(Subject));
                subject = value;
            }
        }

        public string Body
        {
            get { return body; }
            private set
            {
                value.Validate(nameof(Body));
                body = value;
            }
        }

        public string HtmlBody { get; private set; }

        public IEnumerable<string> Placeholders { get; private set; }

        public bool Archived { get; private set; }

        /// <summary>
        /// A null or empty placeholder list is accepted with no further checks. Example:
        /// placeholder first-name needs the literal {{first-name}} in at least one of the three
        /// texts, or the method throws and names it.
        /// </summary>
        private void ValidateData(string subject, string body, string htmlBody, IEnumerable<string> placeholders)
        {
            subject.Validate(nameof(subject));
            body.Validate(nameof(body));

            if (placeholders == null || !placeholders.Any())
            {
                return;
            }

            foreach (var placeholder in placeholders)
            {
                ValidateKey(placeholder, $"placeholder '{placeholder}'");
                var placeholderToken = "{{" + placeholder + "}}";

                var contained = false;
                if (!string.IsNullOrEmpty(subject) && subject.Contains(placeholderToken))
                {
                    contained = true;
                }

                if (!string.IsNullOrEmpty(body) && body.Contains(placeholderToken))
                {
                    contained = true;
                }

                if (!string.IsNullOrEmpty(htmlBody) && htmlBody.Contains(placeholderToken))
                {
                    contained = true;
                }

                if (!contained)
                {
                    throw new InvalidOperationException($"placeholder '{placeholder}' was not found in the subject or body");
                }
            }
        }

        /// <summary>
        /// Accepts only a-z, 0-9 and dash, at most 100 characters, and throws otherwise. The
        /// pattern alone would also accept an empty string.
        /// </summary>
        private void ValidateKey(string value, string paramName)
        {
            value.Validate(paramName);
            var keyRegEx = new Regex(@"^[a-z0-9-]*$");
            if (!keyRegEx.IsMatch(value))
            {
                throw new InvalidOperationException($"{paramName} cannot be have characters other than lower case letters, numbers, and dashes");
            }

            if (value.Length > 100)
            {
                throw new InvalidOperationException($"{paramName} cannot be longer than 100 characters");
            }
        }

        public NotificationTemplateAggregate(NotificationTemplateIdentifier identifier, NotificationTemplateAddForAggregateRequest request)
        {
            // The id follows the same key rules as placeholder names and is checked before any
            // property is set.
            ValidateKey(identifier.Id, nameof(Id));
            ValidateData(request.Subject, request.Body, request.HtmlBody, request.Placeholders);
            Id = identifier.Id;
            Subject = request.Subject;
            Body = request.Body;
            HtmlBody = request.HtmlBody;
            Placeholders = request.Placeholders;
        }

        /// <summary>
        /// Id is left untouched. Placeholders is replaced wholesale by the request's list, and
        /// Archived is set from the request on every call.
        /// </summary>
        public void Apply(NotificationTemplateChangeForAggregateRequest request)
        {
            ValidateData(request.Subject, request.Body, request.HtmlBody, request.Placeholders);
            Subject = request.Subject;
            Body = request.Body;
            HtmlBody = request.HtmlBody;
            Placeholders = request.Placeholders;
            Archived = request.Archived;
        }
    }
}
