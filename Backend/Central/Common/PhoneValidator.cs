/*
 * Parses, formats and checks phone numbers with libphonenumber's shared PhoneNumberUtil. Every
 * parse passes a null default region, so input must be in international form, with a leading plus
 * and a country code; national forms fail to parse. The private Parse turns NumberParseException
 * into ArgumentException for the checking methods. Normalize instead catches parse failures and
 * hands the input back unchanged.
 */
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using PhoneNumbers;

namespace Backend.Central.Common;

/// <summary>Phone numbers through libphonenumber: E.164 in and out; an invalid number is an ArgumentException.</summary>
public class PhoneValidator : IPhoneValidator
{
    private static readonly PhoneNumberUtil Util = PhoneNumberUtil.GetInstance();

    /// <summary>A blank or unreadable number is left as it is.</summary>
    public string Normalize(string e164PhoneNumber)
    {
        if (string.IsNullOrWhiteSpace(e164PhoneNumber))
            return e164PhoneNumber;
        try
        {
            // Normalize only reformats: a number that parses but that IsValidNumber would reject
            // still comes back in E.164 form.
            return Util.Format(Util.Parse(e164PhoneNumber, null), PhoneNumberFormat.E164);
        }
        catch (NumberParseException)
        {
            return e164PhoneNumber;
        }
    }

    public string NormalizeAndValidateE164(string e164PhoneNumber)
    {
        var number = Parse(e164PhoneNumber);
        if (!Util.IsValidNumber(number))
            throw new ArgumentException($"Phone number {e164PhoneNumber} is not valid.", nameof(e164PhoneNumber));
        return Util.Format(number, PhoneNumberFormat.E164);
    }

    public string GetCountry(string e164PhoneNumber) => Util.GetRegionCodeForNumber(Parse(e164PhoneNumber));

    public string GetCountryCodeForRegion(string regionCode) => Util.GetCountryCodeForRegion(regionCode).ToString();

    public void ValidateCountry(string e164PhoneNumber, IEnumerable<string> allowedCountries)
    {
        var country = GetCountry(e164PhoneNumber);
        // A null allowed list rejects every number. Matching ignores case, so "us" admits region
        // "US".
        if (allowedCountries?.Contains(country, StringComparer.OrdinalIgnoreCase) != true)
            throw new ArgumentException($"Phone numbers of {country} are not allowed.", nameof(e164PhoneNumber));
    }

    public PhoneWithExtensionModel ParsePhoneWithExtension(string phoneWithExtension)
    {
        // The extension is returned separately because E.164 formatting leaves it out; Extension
        // stays null when the input has none.
        var number = Parse(phoneWithExtension);
        return new PhoneWithExtensionModel
        {
            Phone = Util.Format(number, PhoneNumberFormat.E164),
            Extension = number.HasExtension ? number.Extension : null,
        };
    }

    private static PhoneNumber Parse(string e164PhoneNumber)
    {
        try
        {
            return Util.Parse(e164PhoneNumber, null);
        }
        catch (NumberParseException e)
        {
            throw new ArgumentException($"Phone number {e164PhoneNumber} is not valid: {e.Message}", nameof(e164PhoneNumber), e);
        }
    }
}
