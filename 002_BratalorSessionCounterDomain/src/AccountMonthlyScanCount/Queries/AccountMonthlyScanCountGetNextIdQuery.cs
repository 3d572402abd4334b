/*
 * Scopes a next-id request by program and account, both marked required, with no paging or date
 * fields.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

[Identifier("AccountMonthlyScanCounts")]
public class AccountMonthlyScanCountGetNextIdQuery
{
    [Required] public string ProgramId { get; set; }
    [Required] public string AccountId { get; set; }
}
