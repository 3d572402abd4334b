// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a command on one licence of a clinic.
namespace Bratalor.Pro.WebClient.Domain.ProductLicense.Commands;

public class ProductLicenseIdentifier
{
    public string ClinicId { get; set; }
    public string Id { get; set; }
}

public class ProductLicenseCommand<TRequest>
{
    public ProductLicenseCommand(ProductLicenseIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public ProductLicenseIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
