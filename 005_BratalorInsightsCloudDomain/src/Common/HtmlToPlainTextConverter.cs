using System.Text.RegularExpressions;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class HtmlToPlainTextConverter
{
/// <summary>
/// Tag stripping is a non-greedy regex, so "&lt;b&gt;x&lt;/b&gt;" becomes "x". Entities other than
/// &amp;nbsp; are left as they are.
/// </summary>
public static string ConvertToPlainText(string htmlString)
{
// remove any string that contains only whitespace
htmlString = Regex.Replace(htmlString, @"^\s+$[\r\n]*", string.Empty, RegexOptions.Multiline);

// replace special characters:
htmlString = htmlString.Replace("&nbsp;", " ");

// replace all <br/> and </p>, <p/>, <br> tags with line breaks
htmlString = htmlString.Replace("<br/>", "\n");
htmlString = htmlString.Replace("</p>", "\n");
htmlString = htmlString.Replace("<p/>", "\n");
htmlString = htmlString.Replace("<br>", "\n");
htmlString = htmlString.Replace("<BR>", "\n");
htmlString = htmlString.Replace("<BR/>", "\n");
htmlString = htmlString.Replace("<P/>", "\n");
htmlString = htmlString.Replace("</P>", "\n");

// strip out HTML tags completely
const string htmlRegex = @"<.*?>";
htmlString = Regex.Replace(htmlString, htmlRegex, string.Empty);

// trim off any extra line feeds at the start and end of the string
htmlString = htmlString.Trim('\n');

// remove any leading or trailing white space
htmlString = htmlString.Trim();

return htmlString;
}
}
}
