// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): lists the clients of an account.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Compass.WebClient.Domain.Client.Queries;

public class ClientGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
    public string AccountId { get; set; }
}
