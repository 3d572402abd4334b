using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.Client;

/// <summary>
/// The client facts that restrictions are checked against: gender and age today.
/// </summary>
public static class ClientContextMapper
{
    public static ClientContextModel Map(ClientModel client)
    {
        if (client?.PersonInfo == null)
        {
            return new ClientContextModel();
        }

        return new ClientContextModel
        {
            Gender = client.PersonInfo.Gender,
            Age = client.PersonInfo.DateOfBirth == null ? null : AgeCalculator.GetAge(client.PersonInfo.DateOfBirth),
        };
    }
}
