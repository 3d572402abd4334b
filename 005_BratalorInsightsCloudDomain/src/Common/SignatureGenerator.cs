/*
 * Same encoding as SignatureConverter, applied to a newly generated random Guid.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class SignatureGenerator
{
public static string Generate()
{
return Convert.ToBase64String(Guid.NewGuid().ToByteArray());
}
}
}
