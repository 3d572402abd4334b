/*
 * Normalizes and checks email addresses, using MailAddress parsing as the format test.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain;
using System.Net.Mail;


namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class EmailValidator
    {
        public static string Normalize(string value)
        {
            if(string.IsNullOrEmpty(value))
            {
                return null;
            }

            // Lowercases and then trims. Null or empty input becomes null, but whitespace-only
            // input becomes an empty string, not null.
            return value.ToLowerInvariant().Trim();
        }

        /// <summary>
        /// Normalizes first so the value that is checked is the same one returned.
        /// </summary>
        public static string NormalizeAndValidate(string value, string paramName = "Email")
        {
            var result = Normalize(value);
            Validate(result, paramName);
            return result;
        }


        /// <summary>
        /// Does not normalize. The MailAddress is built only to parse the value, and its
        /// FormatException is rethrown as ArgumentException that names the parameter.
        /// </summary>
        public static void Validate(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);
            try
            {
                MailAddress m = new MailAddress(value);
            }
            catch (FormatException ex)
            {
                throw new ArgumentException(value + " is not a valid email address for parameter " + paramName, ex);
            }
        }

        /// <summary>
        /// Only FormatException is caught here. Null or empty input returns false before any parse.
        /// </summary>
        public static bool IsValid(string value)
        {

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            try
            {
                MailAddress m = new MailAddress(value);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }


    }
}
