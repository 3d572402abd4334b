/*
 * URL-encodes ids and also escapes '.' as %2E, which UrlEncode leaves as is; "a.b c" becomes
 * "a%2Eb+c", and Decode undoes both steps.
 */
using System.Net;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class IdEncoder
{
public static string Encode(string id)
{
RequiredStringValidator.Validate(id, nameof(id));

return WebUtility.UrlEncode(id).Replace(".", "%2E");
}

public static string Decode(string encodedId)
{
RequiredStringValidator.Validate(encodedId, nameof(encodedId));

encodedId = encodedId.Replace("%2E", ".");
return WebUtility.UrlDecode(encodedId);
}
}
}
