/*
 * Lists a program's monthly scan counts between two optional month start dates; either bound may
 * be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;

[Identifier("MonthlyScanCounts")]
public class MonthlyScanCountGetAllWithDateFiltersQuery
{
    [Required] public string ProgramId { get; set; }

    public DateTime? StartMonthStartDate { get; set; }
    public DateTime? EndMonthStartDate { get; set; }
}
