/*
 * Finds one monthly scan count by program and id; both are marked Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;

public class MonthlyScanCountGetByIdQuery
{
    [Required] public string ProgramId { get; set; }

    [Required] [Identifier("MonthlyScanCounts")]
    public string Id { get; set; }
}
