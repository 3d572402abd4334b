/*
 * Normalizes and checks email addresses. Normalize lowercases the value and turns empty into null.
 * Validate throws and IsValid returns a bool, and both judge the address by whether MailAddress
 * can parse it. NormalizeAndValidate chains Normalize and Validate as a string extension method.
 */
using System;
using System.Net.Mail;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class EmailValidator
    {
        public static string Normalize(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }

            return value.ToLowerInvariant();
        }

        /// <summary>
        /// Because Normalize turns "" into null, an empty input reaches RequiredStringValidator as
        /// null. The lowercased value is what gets returned.
        /// </summary>
        public static string NormalizeAndValidate(this string value, string paramName)
        {
            string normalizedValue = Normalize(value);

            Validate(normalizedValue, paramName);

            return normalizedValue;
        }

        public static void Validate(string value, string paramName)
        {
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(value, paramName);
            try
            {
                // The MailAddress instance is discarded; only whether parsing succeeds matters. A
                // FormatException is rethrown as ArgumentException naming the value and parameter.
                var email = new MailAddress(value);
            }
            catch (FormatException exception)
            {
                throw new ArgumentException(String.Concat(value, " is not a valid email address for parameter ", paramName), exception);
            }
        }

        public static bool IsValid(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return false;
            }

            try
            {
                var email = new MailAddress(value);
            } 
            catch (FormatException)
            {
                // Only FormatException is caught and mapped to false. Empty input is already
                // answered above without parsing.
                return false;
            }

            return true;
        }
    }
}
