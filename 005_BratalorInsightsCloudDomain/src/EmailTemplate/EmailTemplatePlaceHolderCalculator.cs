/*
 * Collects the distinct {{name}} placeholders found in an email template's subject and body and
 * returns them sorted. It returns null when both texts are null or empty, or when no placeholder
 * is found.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate
{
    public static class EmailTemplatePlaceHolderCalculator
    {
        public static IEnumerable<string> GetPlaceholdersFromSubjectAndBody(string subject, string body)
        {
            var stringBuilder = new StringBuilder();
            if (!string.IsNullOrEmpty(subject))
            {
                stringBuilder.Append(subject);
            }
            if (!string.IsNullOrEmpty(body))
            {
                stringBuilder.Append(body);
            }
            var textToSearch = stringBuilder.ToString();
            if(string.IsNullOrEmpty(textToSearch))
            {
                return null;
            }
            // Group 1 captures the text between double braces, and that text may not contain any
            // brace: "Dear {{first}} {{last}}" yields "first" and "last", and "{{}}" yields an
            // empty string.
            var pattern = @"\{\{([^}{]*)\}\}"; // {{placeholder}}
            var placeholders = Regex.Matches(textToSearch, pattern)?.Cast<Match>()?.Select(match => match.Groups[1].Value);
            if (placeholders == null || !placeholders.Any())
            {
                return null;
            }
            // The HashSet removes repeats, so the matches "b", "a", "b" become "a", "b" after
            // sorting.
            var placeholdersList = new HashSet<string>(placeholders.ToList()).ToList();
            placeholdersList.Sort();
            return placeholdersList;
        }
    }
}
