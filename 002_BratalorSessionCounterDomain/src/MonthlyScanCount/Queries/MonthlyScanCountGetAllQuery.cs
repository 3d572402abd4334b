/*
 * Lists a program's monthly scan counts; the constructor turns Paged on, so a caller must set it
 * false for an unpaged result.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;

[Identifier("MonthlyScanCounts")]
public class MonthlyScanCountGetAllQuery
{
    public MonthlyScanCountGetAllQuery()
    {
        Paged = true;
    }

    [Required] public string ProgramId { get; set; }
    public PageParametersModel PageParameters { get; set; }
    public bool Paged { get; set; }
}
