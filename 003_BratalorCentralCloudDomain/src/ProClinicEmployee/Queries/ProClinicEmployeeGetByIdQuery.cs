/*
 * Selects one employee record by Id within a clinic; both values are Required for DataAnnotations
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;

#nullable disable
public class ProClinicEmployeeGetByIdQuery
{
    [Identifier("ProClinicEmployees")]
    [Required]
    public string Id { get; set; }

    [Required]
    public string ClinicId { get; set; }
}
