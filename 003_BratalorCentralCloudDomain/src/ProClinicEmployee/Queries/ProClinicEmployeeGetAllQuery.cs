/*
 * Requests one clinic's employee records. The constructor turns paging on by default, and
 * PageParameters may stay null when a caller does not set it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;

[Identifier("ProClinicEmployees")]
public class ProClinicEmployeeGetAllQuery
{
    public ProClinicEmployeeGetAllQuery()
    {
        // Paging is on unless the caller sets Paged to false after construction.
        Paged = true;
    }

    [Required] public string ClinicId { get; set; } = null!;

    public bool Paged { get; set; }

    public PageParametersModel? PageParameters { get; set; }
}
