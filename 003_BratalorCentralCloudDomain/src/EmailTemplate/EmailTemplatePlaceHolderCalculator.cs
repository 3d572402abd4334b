/*
 * Collects the distinct placeholder names written as {{name}} in a template's subject and body,
 * and returns them sorted, or null when both texts are empty or nothing matches.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate;

public static class EmailTemplatePlaceHolderCalculator
{
	public static IEnumerable<string>? GetPlaceholdersFromSubjectAndBody
	(
		string? subject,
		string? body
	)
	{
		StringBuilder sb = new StringBuilder();

		if (!string.IsNullOrEmpty(subject))
		{
			sb.Append(subject);
		}

		if (!string.IsNullOrEmpty(body))
		{
			sb.Append(body);
		}

		string stringToMatch = sb.ToString();

		if (string.IsNullOrEmpty(stringToMatch))
		{
			return null;
		}

		// The pattern matches double-brace pairs with no brace inside, so "{{a}} {{b}} {{a}}"
		// gives a, b and a, and "{{}}" gives an empty name.
		string regex = @"\{\{([^}{]*)\}\}";

		IEnumerable<string>? result = Regex.Matches(stringToMatch, regex)
			.Cast<Match>()
			.Select(match => match.Groups[1].Value);

		if ((result is null) || (!result.Any()))
		{
			return null;
		}

		List<string> results = (new HashSet<string>(result.ToList())).ToList();

		results.Sort();

		return results;
	}
}
