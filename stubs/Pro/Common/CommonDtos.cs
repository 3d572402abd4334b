// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): the shared parts of its records.
namespace Bratalor.Pro.WebClient.Domain.Common;

/// <summary>
/// Plain property bags with no checks; Touch in StoreHelpers fills CreatedDate and LastModifiedDate
/// of EntityActivityDto.
/// </summary>
public class EntityActivityDto
{
    public string CreatedBy { get; set; }
    public DateTimeOffset? CreatedDate { get; set; }
    public string LastModifiedBy { get; set; }
    public DateTimeOffset? LastModifiedDate { get; set; }
}

public class AddressDto
{
    public string Line1 { get; set; }
    public string Line2 { get; set; }
    public string City { get; set; }
    public string Province { get; set; }
    public string Country { get; set; }
    public string PostalCode { get; set; }
}

public class ContactInfoDto
{
    public string Email { get; set; }
    public string Fax { get; set; }
    public string Phone1 { get; set; }
    public AddressDto ShippingAddress { get; set; }
    public AddressDto BillingAddress { get; set; }
}

public class PersonNameDto
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
}

public class PersonInfoDto
{
    public PersonNameDto Name { get; set; }
    public PersonInfoDtoGender? Gender { get; set; }
    public DateTimeOffset? DateOfBirth { get; set; }
}

public enum PersonInfoDtoGender
{
    Female,
    Male,
    Other,
}

public class BlobMetadataDto
{
    public string FileVersion { get; set; }
    public IDictionary<string, string> Properties { get; set; }
}
