/*
 * Normalizes a LinkedIn URL and accepts it only when it starts, ignoring case, with one of the two
 * https LinkedIn prefixes. SocialMediaUrlValidator does the work.
 */
using System;
using ZettaVision.CloudCore.Domain;
using System.Collections.Generic;
using Bratalor.Lucid.Cloud.Domain;
using Bratalor.Lucid.Cloud.Domain.Common;



namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class LinkedInUrlValidator
    {
        public static string Normalize(string value)
        {
            return SocialMediaUrlValidator.Normalize(value);
        }


        public static string NormalizeAndValidate(string value, string paramName = null)
        {
            var allowPrefixes = new List<string>
            {
                "https://www.linkedin.com/",
                "https://linkedin.com/"
            };

            return SocialMediaUrlValidator.NormalizeAndValidate(value, allowPrefixes, "LinkedIn", paramName);
        }
    }
}
