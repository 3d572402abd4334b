using System;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Common.Validators
{
    public static class PasswordValidator
    {
        /// <summary>
        /// At least 8 characters with at least one digit, one upper-case and one lower-case letter.
        /// </summary>
        public static bool IsValid(string password)
        {
            return password != null && Regex.IsMatch(password, @"(?=^.{8,}$)(?=.*\d)(?![.\n])(?=.*[A-Z])(?=.*[a-z]).*$");
        }

        public static void Validate(string password)
        {
            RequiredStringValidator.Validate(password, "password");

            if (!IsValid(password))
            {
                throw new ArgumentException("The given password is not a valid password");
            }
        }
    }
}
