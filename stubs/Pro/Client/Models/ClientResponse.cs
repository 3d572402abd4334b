// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a client of a clinic.
using Bratalor.Pro.WebClient.Domain.Common;

namespace Bratalor.Pro.WebClient.Domain.Client.Models;

public class ClientResponse
{
    public bool Archived { get; set; }
    public ContactInfoDto ContactInfo { get; set; }
    public PersonInfoDto PersonInfo { get; set; }
    public EntityActivityDto EntityActivity { get; set; }
}
