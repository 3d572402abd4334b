/*
 * Normalizes e-mail addresses by lower-casing and trimming them, and checks them with the
 * platform's MailAddress parser. NormalizeAndValidate chains both steps and returns the normalized
 * value.
 */
using System;
using System.Net.Mail;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Common.Validators
{
    public static class EmailValidator
    {
        public static string Normalize(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // A value made only of spaces becomes an empty string, not null.
            return value.ToLowerInvariant().Trim();
        }

        public static string NormalizeAndValidate(string value, string paramName = "Email")
        {
            var result = Normalize(value);
            Validate(result, paramName);
            return result;
        }

        /// <summary>
        /// Passes only if System.Net.Mail.MailAddress can parse the value.
        /// </summary>
        public static void Validate(string value, string paramName)
        {
            // Runs first, so a missing value fails with the required-string error rather than the
            // invalid-address message.
            RequiredStringValidator.Validate(value, paramName);
            if (!IsValid(value))
            {
                throw new ArgumentException(value + " is not a valid email address for parameter " + paramName, paramName);
            }
        }

        public static bool IsValid(string value)
        {
            return !string.IsNullOrEmpty(value) && MailAddress.TryCreate(value, out _);
        }
    }
}
