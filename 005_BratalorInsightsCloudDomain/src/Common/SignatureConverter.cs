/*
 * Encodes the Guid's 16 bytes as a 24-character Base64 string ending in "==".
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class SignatureConverter
{
public static string GuidToString(Guid signature)
{
return Convert.ToBase64String(signature.ToByteArray());
}
}
}
