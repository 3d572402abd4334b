/*
 * Requires a non-empty string of lowercase letters and digits that also parses as a GUID. Together
 * these checks accept only the 32-digit form without hyphens or braces.
 */
using System;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class GuidIdValidator
    {
        public static void Validate(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);

            var regex = new Regex("^[a-z0-9]*$");
            if (!regex.IsMatch(value))
            {
                throw new ArgumentException(paramName + " can only contain lowercase letters and numbers");
            }

            // A 32-character string containing "z" passes the character check but fails here,
            // while 32 lowercase hex digits pass both checks.
            if (!Guid.TryParse(value, out var guid))
            {
                throw new ArgumentException(paramName + " is not a valid GUID");
            }
        }
    }
}
