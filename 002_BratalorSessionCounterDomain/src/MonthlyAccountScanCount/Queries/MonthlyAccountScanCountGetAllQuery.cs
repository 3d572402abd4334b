/*
 * Lists the account scan counts for one program and month; ProgramId and MonthId are Required,
 * while Ids and PageParameters are optional.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Queries;

[Identifier("MonthlyAccountScanCounts")]
public class MonthlyAccountScanCountGetAllQuery
{
    [Required] public string ProgramId { get; set; }
    [Required] public string MonthId { get; set; }
    public IEnumerable<string> Ids { get; set; }
    public PageParametersModel PageParameters { get; set; }
}
