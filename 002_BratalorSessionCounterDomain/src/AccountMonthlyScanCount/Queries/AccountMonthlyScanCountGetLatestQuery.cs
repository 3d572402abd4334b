/*
 * Names the program and account whose first record, from a one-item page, is returned.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

public class AccountMonthlyScanCountGetLatestQuery
{
    [Required] public string ProgramId { get; set; }
    [Required] public string AccountId { get; set; }
}
