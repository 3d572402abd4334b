/*
 * Turns a non-empty string into a 32-hex-digit id by reading the MD5 hash of its UTF-8 bytes as a
 * Guid; equal inputs give equal ids.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public class GuidIdFromStringConverter
{
public static string Convert(string text)
{
RequiredStringValidator.Validate(text, nameof(text));

MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
byte[] hash = md5.ComputeHash(new UTF8Encoding().GetBytes(text));
Guid guid = new Guid(hash);

return guid.ToString("N");
}
}
}
