/*
 * E.164 phone number helpers that return normalized or derived strings. The country check takes a
 * list of allowed countries and returns nothing, so a refusal cannot come back as a return value.
 */
using System.Collections.Generic;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IPhoneValidator
    {
        string NormalizeAndValidateE164(string e164PhoneNumber);
        string GetCountry(string e164PhoneNumber);
        string GetCountryCodeForRegion(string regionCode);
        void ValidateCountry(string e164PhoneNumber, IEnumerable<string> allowedCountries);
    }
}
