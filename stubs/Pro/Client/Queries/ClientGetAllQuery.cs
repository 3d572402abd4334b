// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): lists the clients of a clinic.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Pro.WebClient.Domain.Client.Queries;

public class ClientGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
    public string ClinicId { get; set; }
}
