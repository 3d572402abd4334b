/*
 * Scopes a next-id request to one program, its only field, marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;

[Identifier("MonthlyScanCounts")]
public class MonthlyScanCountGetNextIdQuery
{
    [Required] public string ProgramId { get; set; }
}
