// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): reads one clinic.
namespace Bratalor.Pro.WebClient.Domain.Clinic.Queries;

public class ClinicGetByIdQuery
{
    public string Id { get; set; }
}
