/*
 * Carries the user id whose employee records are requested; Required makes it mandatory under
 * DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;

public class ProClinicEmployeeGetAllByUserIdQuery
{
    [Required] public string UserId { get; set; } = null!;
}
