/*
 * Helpers for E.164 strings: normalize, normalize and validate, map a number to its country and a
 * region to its country code, run a void allow-list check, and parse a number with its extension.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IPhoneValidator
{
    string Normalize(string e164PhoneNumber);
    string NormalizeAndValidateE164(string e164PhoneNumber);
    string GetCountry(string e164PhoneNumber);
    string GetCountryCodeForRegion(string regionCode);
    void ValidateCountry(string e164PhoneNumber, IEnumerable<string> allowedCountries);
    PhoneWithExtensionModel ParsePhoneWithExtension(string phoneWithExtension);
}
