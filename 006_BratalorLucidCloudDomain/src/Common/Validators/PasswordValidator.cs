/*
 * Checks password strength with a regular expression. Validate first requires a non-empty value,
 * then rejects a value that does not match.
 */
using System;
using ZettaVision.CloudCore.Domain;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class PasswordValidator
    {
        public static bool IsValid(string password)
        {
            // The lookaheads require at least eight characters, at least one digit, one uppercase
            // letter and one lowercase letter.
            Regex regex = new Regex(@"(?=^.{8,}$)(?=.*\d)(?![.\n])(?=.*[A-Z])(?=.*[a-z]).*$");

            var matches = regex.Match(password);
            return matches.Success;
        }

        public static void Validate(string password)
        {
            // Runs the required-string check before the regex, because Regex.Match throws on a
            // null input.
            RequiredStringValidator.Validate(password, "password");

            if (!IsValid(password))
            {
                throw new ArgumentException("The given password is not a valid password");
            }
        }
    }
}
