// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): a command on one clinic employee, and its create and change-rights requests.
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;

namespace Bratalor.Pro.WebClient.Domain.ClinicEmployee.Commands;

public class ClinicEmployeeIdentifier
{
    public string ClinicId { get; set; }
    public string Id { get; set; }
}

public class ClinicEmployeeCommand<TRequest>
{
    public ClinicEmployeeCommand(ClinicEmployeeIdentifier identifier, TRequest request)
    {
        Identifier = identifier;
        Request = request;
    }

    public ClinicEmployeeIdentifier Identifier { get; set; }
    public TRequest Request { get; set; }
}

public class CreateClinicEmployeeRequest
{
    public string ZapId { get; set; }
    public ICollection<ClinicEmployeeRights> Rights { get; set; }
}

public class ChangeClinicEmployeeRightsRequest
{
    public ICollection<ClinicEmployeeRights> Rights { get; set; }
}
