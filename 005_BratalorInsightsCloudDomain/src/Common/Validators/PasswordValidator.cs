/*
 * IsValid tests the password pattern. Validate first requires a non-empty value, then throws
 * ArgumentException when the pattern fails.
 */
using System;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public class PasswordValidator
    {
        public static bool IsValid(string password)
        {
            // Needs at least eight characters, a digit, and one uppercase and one lowercase ASCII
            // letter. For example, "Passw0rd" passes and "password1" fails. Regex.Match throws on
            // null input.
            var passwordRegex = new Regex("(?=^.{8,}$)(?=.*\\d)(?![.\n])(?=.*[A-Z])(?=.*[a-z]).*$");
            var match = passwordRegex.Match(password);
            return match.Success;
        }

        public static void Validate(string password)
        {
            RequiredStringValidator.Validate(password, "password");

            if (!IsValid(password))
            {
                throw new ArgumentException("password is not a valid password");
            }
        }
    }
}
