// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): the contact details of a clinic's owner.
using Bratalor.Pro.WebClient.Domain.Common;

namespace Bratalor.Pro.WebClient.Domain.Owner;

public class OwnerContactInfoDto
{
    public string CompanyName { get; set; }
    public ContactInfoDto ContactInfo { get; set; }
    public PersonNameDto PrimaryContact { get; set; }
}
