/*
 * Creates a new signature by encoding a fresh random Guid's 16 bytes as 24-character Base64.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class SignatureGenerator
    {
        public static string Generate()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        }
    }
}
