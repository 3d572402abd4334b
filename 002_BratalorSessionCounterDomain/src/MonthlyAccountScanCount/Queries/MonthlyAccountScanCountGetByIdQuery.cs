/*
 * Finds one account scan count by program, month and id; only ProgramId and MonthId are marked
 * Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;

public class MonthlyAccountScanCountGetByIdQuery
{
    [Required] public string ProgramId { get; set; }
    [Required] public string MonthId { get; set; }
    [Identifier("MonthlyAccountScanCounts")]
    public string Id { get; set; }
}
