// Stand-in for the Address service (Bratalor.Address.Domain: countries and subdivisions): the countries and subdivisions of the data file address-data.json, embedded in this assembly.
using System.Globalization;
using System.Text;
using Bratalor.Address.Domain.Country.Models;
using Bratalor.Address.Domain.Subdivision.Models;
using Newtonsoft.Json;

namespace Bratalor.Address.Domain;

public class AddressStore
{
    public AddressStore()
    {
        using var stream = typeof(AddressStore).Assembly.GetManifestResourceStream("address-data.json");
        using var reader = new StreamReader(stream);
        JsonConvert.PopulateObject(reader.ReadToEnd(), this);
    }

    public List<AddressCountry> Countries { get; set; } = new();

    public List<SubdivisionModel> Subdivisions { get; set; } = new();

    // A name matches when its cleaned form equals the cleaned Name, Id or an alternative name: "Québec." matches "quebec".
    public static bool NameMatches(string query, string id, string name, IEnumerable<string> alternativeNames)
    {
        var clean = Clean(query);
        return Clean(name) == clean || Clean(id) == clean || (alternativeNames?.Any(n => Clean(n) == clean) ?? false);
    }

    private static string Clean(string text)
    {
        if (text == null)
            return null;
        var letters = text.Trim().Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark && !char.IsPunctuation(c));
        return new string(letters.ToArray()).Normalize(NormalizationForm.FormC).ToLowerInvariant();
    }
}

public class AddressCountry : CountryModel
{
    public List<string> AlternativeNames { get; set; }
}
