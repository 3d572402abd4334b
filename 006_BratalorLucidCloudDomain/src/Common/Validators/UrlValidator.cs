/*
 * Checks that a string parses as an absolute URI with the http or https scheme, and otherwise
 * throws ArgumentException that names the parameter when one is given.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class UrlValidator
    {
        /// <summary>
        /// Throws unless the value is an absolute http or https URL.
        /// </summary>
        public static void Validate(string value, string paramName = null)
        {
            // A null or relative value fails TryCreate; an absolute ftp or file URI parses but
            // fails the scheme test.
            if (Uri.TryCreate(value, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                return;
            }

            throw paramName == null
                ? new ArgumentException($"{value} is not a valid url")
                : new ArgumentException($"{value} is not a valid url for parameter {paramName}", paramName);
        }
    }
}
