// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): removes an employee from its clinic.
namespace Bratalor.Pro.WebClient.Domain.ClinicEmployee.Commands.Requests;

public class ClinicEmployeeRemoveRequest
{
}
