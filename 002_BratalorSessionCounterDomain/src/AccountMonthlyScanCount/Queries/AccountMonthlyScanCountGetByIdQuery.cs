/*
 * Fetches one account scan count record; the handler checks program, account and record id before
 * reading.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

public class AccountMonthlyScanCountGetByIdQuery
{
    [Required] public string ProgramId { get; set; }
    [Required] public string AccountId { get; set; }

    [Required]
    [Identifier("AccountMonthlyScanCounts")]
    public string Id { get; set; }
}
