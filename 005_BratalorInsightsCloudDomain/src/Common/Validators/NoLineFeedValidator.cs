/*
 * Rejects a string that contains a carriage return or a line feed, throwing ArgumentException with
 * the parameter name. Null and empty values pass.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class NoLineFeedValidator
    {
        public static void Validate(string value, string paramName)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            if (value.Contains("\n") || value.Contains("\r"))
            {
                throw new ArgumentException(paramName + " cannot contain line feed characters '\r' or '\n'");
            }
        }
    }
}
