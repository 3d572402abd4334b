// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): reads one licence of an account.
namespace Bratalor.Compass.WebClient.Domain.License.Queries;

public class LicenseGetByIdQuery
{
    public string AccountId { get; set; }
    public string Id { get; set; }
}
