// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): an employee of a clinic and the rights it has there.
using Bratalor.Pro.WebClient.Domain.Common;

namespace Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;

public class ClinicEmployeeResponse
{
    public string Id { get; set; }
    public string ClinicId { get; set; }
    public string ZapId { get; set; }
    public EntityActivityDto EntityActivity { get; set; }
    public IEnumerable<string> ManageClinicLibraryIds { get; set; }
    public IEnumerable<ClinicEmployeeRights> Rights { get; set; }
}

// No caller names a right; values pass through as given.
public enum ClinicEmployeeRights
{
}
