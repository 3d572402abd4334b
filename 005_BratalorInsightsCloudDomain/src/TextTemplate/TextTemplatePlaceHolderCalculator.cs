/*
 * Extracts the distinct names written as {{name}} in a template body, sorted with the default
 * string comparer. A null or empty body, or one without any match, yields null rather than an
 * empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate
{
    public static class TextTemplatePlaceHolderCalculator
    {
        public static IEnumerable<string> GetPlaceholdersFromBody(string body)
        {
            var str = new StringBuilder();

            if (!string.IsNullOrEmpty(body))
            {
                str.Append(body);
            }

            var text = str.ToString();

            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            // Matches double braces around text that contains no brace and captures the inner text
            // as written, so "{{ name }}" gives " name ".
            var regex = "\\{\\{([^}{]*)\\}\\}";
            var templatesWithin = Regex.Matches(text, regex).Cast<Match>().Select(match => match.Groups[1].Value);

            if (templatesWithin == null || !templatesWithin.Any())
            {
                return null;
            }

            // Duplicates collapse here: "Hi {{name}}, {{name}} on {{date}}" returns ["date",
            // "name"].
            var placeholders = new HashSet<string>(templatesWithin.ToList()).ToList();
            placeholders.Sort();
            return placeholders;
        }
    }
}
