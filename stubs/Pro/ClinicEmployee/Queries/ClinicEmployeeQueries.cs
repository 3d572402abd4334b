// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): clinic employee queries.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Pro.WebClient.Domain.ClinicEmployee.Queries;

public class ClinicEmployeeGetByIdQuery
{
    public string ClinicId { get; set; }
    public string Id { get; set; }
}

public class ClinicEmployeeGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
    public string ClinicId { get; set; }
}

// The clinics a user (by ZapId) works at; asked of the owner client.
public class ClinicEmployeeByZapIdQuery
{
    public string UserId { get; set; }
}
