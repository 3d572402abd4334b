/*
 * Same shape as the plain by-id query: one employee record by Id and ClinicId, both Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;

#nullable disable
public class ProClinicEmployeeGetByIdWithDetailsQuery
{
    [Identifier("ProClinicEmployees")]
    [Required]
    public string Id { get; set; }

    [Required]
    public string ClinicId { get; set; }
}
