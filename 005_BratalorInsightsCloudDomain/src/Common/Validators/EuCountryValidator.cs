using System;
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    /// <summary>
    /// Membership test against a fixed set of two-letter codes, which includes GB.
    /// </summary>
    public static class EuCountryValidator
    {
        // https://taxsummaries.pwc.com/ID/corporate-tax-other-taxes
        // The UK is still a member of the EU until the end of 2020
        private static HashSet<string> Codes = new HashSet<string>
        {
            "AT", // Austria
            "BE", // Belgium
            "BG", // Bulgaria
            "CY", // Cyprus
            "CZ", // Czech Republic
            "DE", // Germany
            "DK", // Denmark
            "EE", // Estonia
            "GR", // Greece
            "ES", // Spain
            "FI", // Finland
            "FR", // France
            "GB", // United Kingdom
            "HR", // Croatia
            "HU", // Hungary
            "IE", // Ireland
            "IT", // Italy
            "LV", // Latvia
            "LT", // Lithuania
            "LU", // Luxembourg
            "MT", // Malta
            "NL", // Netherlands
            "PL", // Poland
            "PT", // Portugal
            "RO", // Romania
            "SE", // Sweden
            "SI", // Slovenia
            "SK", // Slovakia
        };

        /// <summary>
        /// The lookup is case-sensitive: "de" returns false, only "DE" matches.
        /// </summary>
        public static bool IsEuCountry(string countryId)
        {
            if (String.IsNullOrEmpty(countryId))
            {
                return false;
            }

            return Codes.Contains(countryId);
        }

        public static void Validate(string value, string paramName)
        {
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(value, paramName);

            // IsEuCountry is called after the required check, so null or empty never reaches this
            // message.
            if (!IsEuCountry(value))
            {
                throw new ArgumentException(String.Concat(value, " is not a valid EU Country for parameter ", paramName));
            }
        }
    }
}
