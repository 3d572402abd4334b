using System;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class UrlValidator
    {
        public static void Validate(string value, string paramName = null)
        {
            // Without a parameter name, the required check reports "Url" and the failure message
            // leaves out the parameter part.
            RequiredStringValidator.Validate(value, paramName ?? "Url");

            if (Uri.TryCreate(value, UriKind.Absolute, out var uriResult) 
                && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps))
            {
                return;
            }

            if (paramName == null)
            {
                throw new ArgumentException(value + " is not a valid url");
            }

            throw new ArgumentException(value + " is not a valid url for parameter " + paramName);
        }

        private static string Normalize(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            if (!value.Contains(":"))
            {
                value = "http://" + value;
            }

            return value;
        }

        public static string NormalizeAndValidate(string value, string paramName = null)
        {
            value = Normalize(value);
            Validate(value, paramName);
            return value;
        }
    }
}
