// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.Customer.Commands.Requests;

public class CustomerChangeRequest
{
    public string Reference { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string CcEmails { get; set; }
    public string Phone { get; set; }
    public string Organization { get; set; }
    public string Address { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
    public string Locale { get; set; }
    public string VatNumber { get; set; }
    public bool TaxExempt { get; set; }
}

/// <summary>A new customer: the same fields as a change.</summary>
public class CustomerCreateRequest : CustomerChangeRequest
{
}
