/*
 * Checks that an id is present, contains only lowercase letters and digits, and is at most 100
 * characters. Failures throw InvalidOperationException, not ArgumentException.
 */
using System;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class IdValidator
    {
        public static void Validate(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);

            // The pattern alone would allow an empty string, but the required check has already
            // run. Characters are checked before length, so a long id with bad characters reports
            // the character error.
            var regex = new Regex("^[a-z0-9]*$");
            if (!regex.IsMatch(value))
            {
                throw new InvalidOperationException(paramName + " cannot be have characters other than lower case letters and numbers");
            }

            if (value.Length > 100)
            {
                throw new InvalidOperationException(paramName + " cannot be longer than 100 characters");
            }
        }
    }
}
