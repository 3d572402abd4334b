// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): a client of an account.
using Bratalor.Compass.WebClient.Domain.Common;

namespace Bratalor.Compass.WebClient.Domain.Client.Models;

public class ClientResponse
{
    public bool Archived { get; set; }
    public ContactInfoDto ContactInfo { get; set; }
    public PersonInfoDto PersonInfo { get; set; }
    public EntityActivityDto EntityActivity { get; set; }
}
