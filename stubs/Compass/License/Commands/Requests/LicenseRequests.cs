// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): the licence create, change-expiration and release requests.
namespace Bratalor.Compass.WebClient.Domain.License.Commands.Requests;

public class CreateLicenseRequest
{
    public string ProductId { get; set; }
    public DateTime? ExpirationDate { get; set; }
}

public class ChangeLicenseExpirationRequest
{
    public DateTime ExpirationDate { get; set; }
}

// Frees the licence from the device that claimed it.
public class ReleaseLicenseRequest
{
}
