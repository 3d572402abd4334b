/*
 * Requires a non-empty base64 string that decodes to exactly 16 bytes. Malformed base64 becomes an
 * ArgumentException that wraps the FormatException. A wrong length throws ArgumentException
 * directly, since only FormatException is caught. For example, 24 base64 characters ending in "=="
 * decode to 16 bytes.
 */
using System;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class SignatureValidator
    {
        public static void Validate(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);

            try
            {
                var signatureBytes = Convert.FromBase64String(value);
                if (signatureBytes.Length != 16)
                {
                    throw new ArgumentException("Signature must be 16 bytes");
                }
            }
            catch (FormatException formattException)
            {
                throw new ArgumentException("Format Error for " + paramName, formattException);
            }
        }
    }
}
