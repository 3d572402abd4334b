/*
 * Helpers over E.164-formatted phone strings: normalizing, validating, finding the country and
 * splitting off an extension.
 */
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface IPhoneValidator
{
    public string Normalize(string e164PhoneNumber);
    public string NormalizeAndValidateE164(string e164PhoneNumber);
    public string GetCountry(string e164PhoneNumber);
    public string GetCountryCodeForRegion(string regionCode);
    /// <summary>
    /// Returns nothing, so a number outside allowedCountries can be rejected only by throwing.
    /// </summary>
    public void ValidateCountry(string e164PhoneNumber, IEnumerable<string> allowedCountries);
    public PhoneWithExtensionModel ParsePhoneWithExtension(string phoneWithExtension);
}
