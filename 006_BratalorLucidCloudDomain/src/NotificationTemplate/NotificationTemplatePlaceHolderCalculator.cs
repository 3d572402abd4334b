using System.Text;
using System.Text.RegularExpressions;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate
{
    /// <summary>
    /// Provides a utility for extracting placeholders from tags in a template string.
    /// </summary>
    public static class NotificationTemplatePlaceHolderCalculator
    {
        /// <summary>
        /// Retrieves the placeholders used in a template based on the provided subject and body text.
        /// </summary>
        /// <param name="subject">The subject text containing placeholders.</param>
        /// <param name="body">The body text containing placeholders.</param>
        /// <param name="htmlBody">The HTML body text containing placeholders.</param>
        /// <returns>An enumerable collection of placeholders extracted from the template.</returns>
        /// <remarks>
        /// Placeholders are identified within double curly braces.
        /// Only unique placeholders are returned.
        /// </remarks>
        public static IEnumerable<string> GetPlaceholdersFromSubjectAndBody(string subject, string body, string htmlBody)
        {
            // Parts are joined without a separator, so a tag split across subject and body, such
            // as "{{na" + "me}}", becomes one placeholder.
            var template = new StringBuilder();

            if (!string.IsNullOrEmpty(subject))
            {
                template.Append(subject);
            }

            if (!string.IsNullOrEmpty(body))
            {
                template.Append(body);
            }

            if (!string.IsNullOrEmpty(htmlBody))
            {
                template.Append(htmlBody);
            }

            var stringValue = template.ToString();

            if (string.IsNullOrEmpty(stringValue))
            {
                // Returns null, not an empty list, so callers must check for null.
                return null;
            }

            //Find {{placeHolder}}
            var regexPattern = new Regex(pattern: @"\{\{([^}{]*)\}\}");

            // The inner group forbids braces, so "{{{a}}}" gives "a" and "{{}}" gives an empty
            // string.
            var matches = regexPattern.Matches(stringValue).Select(match => match.Groups[1].Value);

            // Also null when text has no tags, matching the empty-input case.
            if (matches == null || !matches.Any())
            {
                return null;
            }

            //assumes that my regex is only going to find elements wrapped in {{}}
            var placeholders = new HashSet<string>(matches.ToList()).ToList();

            // Duplicates are removed and the result sorted by the current culture, so output order
            // does not depend on where tags appear.
            placeholders.Sort();

            return placeholders;
        }
    }
}
