/*
 * Flat contact record for a pro import. It holds a company name, a shipping address split into
 * separate string fields, email, fax, office phone and website. No field carries a validation
 * marker.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Models;

public class CustomerContactInfoModel
{
    public string CompanyName { get; set; }
    public string ShippingAddressLine1 { get; set; }
    public string ShippingAddressLine2 { get; set; }
    public string ShippingAddressCity { get; set; }
    public string ShippingAddressState { get; set; }
    public string ShippingAddressCountry { get; set; }
    public string ShippingAddressPostalCode { get; set; }
    public string Email { get; set; }
    public string Fax { get; set; }
    public string OfficePhone { get; set; }
    public string Website { get; set; }
}
