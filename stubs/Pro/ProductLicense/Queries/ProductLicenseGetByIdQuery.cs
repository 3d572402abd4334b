// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): reads one licence of a clinic.
namespace Bratalor.Pro.WebClient.Domain.ProductLicense.Queries;

public class ProductLicenseGetByIdQuery
{
    public string ClinicId { get; set; }
    public string Id { get; set; }
}
