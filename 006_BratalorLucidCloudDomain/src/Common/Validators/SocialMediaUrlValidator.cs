/*
 * Shared logic for the social media URL validators. It adds a scheme when one is missing, checks
 * the result with UrlValidator, then requires a case-insensitive match against one of the allowed
 * prefixes.
 */
using System;
using ZettaVision.CloudCore.Domain;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Lucid.Cloud.Domain;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class SocialMediaUrlValidator
    {
        public static string Normalize(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            if (!value.Contains(":"))
            {
                value = "https://" + value;
            }

            return value;

        }


        public static string NormalizeAndValidate(string value, IEnumerable<string> allowPrefixes, string socialMediaName, string paramName = null)
        {
            value = Normalize(value);

            UrlValidator.Validate(value, paramName);

            // Both sides are lowercased for the comparison only, so the returned value keeps its
            // original casing.
            var hasValidPrefix = allowPrefixes.Any(p => value.ToLowerInvariant().StartsWith(p.ToLowerInvariant()));

            if (hasValidPrefix)
            {
                return value;
            }

            // The message names the parameter only when paramName was given.
            if (paramName == null)
            {
                throw new ArgumentException(value + " is not a " + socialMediaName + " url");
            }
            else
            {
                throw new ArgumentException($"{value} is not a {socialMediaName} url for parameter {paramName}");
            }


        }

    }
}
