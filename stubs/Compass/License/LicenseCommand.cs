// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): a command on one licence of an account.
namespace Bratalor.Compass.WebClient.Domain.License;

public class LicenseIdentifier
{
    public string AccountId { get; set; }
    public string Id { get; set; }
}

public class LicenseCommand<TRequest>
{
    public LicenseCommand(LicenseIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public LicenseIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
