/*
 * Accepts only a Base64 string that decodes to exactly 16 bytes, the length SignatureGenerator
 * produces from a Guid.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class SignatureValidator
    {
        public static void Validate(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);

            try
            {
                var bytes = Convert.FromBase64String(value);

                if (bytes.Length != 16)
                {
                    // This ArgumentException is not a FormatException, so it leaves the catch
                    // below unchanged.
                    throw new ArgumentException("Signature must be 16 bytes");
                }

            }
            catch (FormatException ex)
            {
                throw new ArgumentException("Format Error for " + paramName, ex);
            }
        }
    }
}
