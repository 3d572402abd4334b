// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): the licence create, change-expiration and release requests.
namespace Bratalor.Pro.WebClient.Domain.ProductLicense.Commands.Requests;

public class CreateProductLicenseRequest
{
    public string ProductId { get; set; }
    public DateTime? ExpirationDate { get; set; }
}

public class ChangeProductLicenseExpirationRequest
{
    public DateTime? ExpirationDate { get; set; }
}

// Frees the licence from the device that claimed it.
public class ReleaseProductLicenseRequest
{
}
