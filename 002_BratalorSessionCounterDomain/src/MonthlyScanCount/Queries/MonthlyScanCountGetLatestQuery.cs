/*
 * Query for a program's latest monthly scan count; ProgramId is Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;

public class MonthlyScanCountGetLatestQuery
{
    [Required] public string ProgramId { get; set; }
}
