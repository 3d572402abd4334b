/*
 * Encodes a Guid's 16 bytes as a 24-character Base64 string, the form that SignatureValidator
 * accepts.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class SignatureConverter
    {
        public static string GuidToString(Guid signature)
        {
            return Convert.ToBase64String(signature.ToByteArray());
        }
    }
}
