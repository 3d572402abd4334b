// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a command on one clinic.
namespace Bratalor.Pro.WebClient.Domain.Clinic.Commands;

public class ClinicIdentifier
{
    public ClinicIdentifier()
    {
    }

    public ClinicIdentifier(string id)
    {
        Id = id;
    }

    public string Id { get; set; }
}

public class ClinicCommand<TRequest>
{
    public ClinicCommand(ClinicIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public ClinicIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}
