using System;
using System.Linq;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Common.Validators
{
    public static class HandCradleSerialNumberValidator
    {
        /// <summary>
        /// Trims and upper-cases the serial number; it must then hold only letters, digits and
        /// hyphens.
        /// </summary>
        public static string NormalizeAndValidate(string value)
        {
            var result = value?.Trim().ToUpperInvariant();
            RequiredStringValidator.Validate(result, "HandCradleSerialNumber");
            if (!result.All(c => char.IsLetterOrDigit(c) || c == '-'))
            {
                throw new ArgumentException($"'{value}' is not a valid hand cradle serial number", "HandCradleSerialNumber");
            }

            return result;
        }
    }
}
