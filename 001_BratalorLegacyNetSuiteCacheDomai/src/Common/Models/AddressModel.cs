namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models;

/// <summary>
/// Structured postal address of a cached record, with the addressee and phone written on it.
/// </summary>
public class AddressModel
{
    public string Addressee { get; set; }

    public string Phone { get; set; }

    public string Address1 { get; set; }

    public string Address2 { get; set; }

    public string City { get; set; }

    public string State { get; set; }

    public string Zip { get; set; }

    public string Country { get; set; }
}
