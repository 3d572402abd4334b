/*
 * Domain aggregate for a text template whose body contains placeholders written as {{name}}.
 * Creation checks the identifier key and confirms that every listed placeholder is a valid key
 * present in the body. A full change repeats the placeholder check and replaces body, placeholders
 * and archived flag, while an archive-only change touches nothing else. Id and Body are also
 * checked by RequiredStringValidator in their private setters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Aggregate
{
    public class TextTemplateAggregate : IAggregate
    {
        private string id;
        private string body;


        private TextTemplateAggregate()
        {
        }

        [IdentifierAttribute("TextTemplates")]
        public string Id
        {
            get { return id; }
            private set { RequiredStringValidator.Validate(value, nameof(Id)); id = value; }
        }

        public string Body
        {
            get { return body; }
            private set { RequiredStringValidator.Validate(value, nameof(Body)); body = value; }
        }

        /// <summary>
        /// Can be null when the request supplies none, because ValidateData accepts a null or empty
        /// list.
        /// </summary>
        public IEnumerable<string> Placeholders { get; private set; }
        public bool Archived { get; private set; }

        /// <summary>
        /// The body must be non-empty even when there are no placeholders; after that, each
        /// placeholder must be a valid key whose {{placeholder}} form appears in the body. For
        /// example, body "Hi {{name}}" passes with placeholders [name] and throws with [code].
        /// </summary>
        private void ValidateData(string body, IEnumerable<string> placeholders)
        {
            RequiredStringValidator.Validate(body, nameof(body));

            if (placeholders == null || !placeholders.Any())
            {
                return;
            }

            foreach (var placeholder in placeholders)
            {
                // The key check runs first, so a placeholder such as "First-Name" fails on its
                // characters before the body is searched.
                ValidateKey(placeholder, $"placeholder '{placeholder}'");

                var key = "{{" + placeholder + "}}";
                var placeholderAppears = false;
                if (!string.IsNullOrEmpty(body) && body.Contains(key))
                {
                    placeholderAppears = true;
                }

                if (!placeholderAppears)
                {
                    throw new System.InvalidOperationException($"placeholder '{placeholder}' was not found in the subject or body");
                }
            }
        }

        /// <summary>
        /// Same rules as the agreement aggregate's key check: required, only a-z and 0-9, and at
        /// most 100 characters.
        /// </summary>
        private void ValidateKey(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);

            var regex = new Regex("^[a-z0-9]*$");
            if (!regex.IsMatch(value))
            {
                throw new System.InvalidOperationException($"{paramName} cannot be have characters other than lower case letters and numbers");
            }

            if (value.Length > 100)
            {
                throw new System.InvalidOperationException($"{paramName} cannot be longer than 100 characters");
            }
        }

        public TextTemplateAggregate(TextTemplateIdentifier identifier, TextTemplateAddForAggregateRequest request)
        {
            // Both the key and the data are validated before any field is set, so a failure throws
            // before the object is partly built.
            ValidateKey(identifier.Id, nameof(Id));
            ValidateData(request.Body, request.Placeholders);

            Id = identifier.Id;
            Body = request.Body;
            Placeholders = request.Placeholders;
        }

        /// <summary>
        /// Id is left as it is; placeholders are validated against the new body, not the stored
        /// one.
        /// </summary>
        public void Apply(TextTemplateChangeForAggregateRequest request)
        {
            ValidateData(request.Body, request.Placeholders);

            Body = request.Body;
            Placeholders = request.Placeholders;
            Archived = request.Archived;
        }

        /// <summary>
        /// Leaves body and placeholders unchanged, and no validation runs.
        /// </summary>
        public void Apply(TextTemplateChangeArchivedRequest request)
        {
            Archived = request.Archived;
        }
    }
}
