using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

/// <summary>
/// Both dates must be given for the range filter to apply; with only one, every month is returned.
/// </summary>
[Identifier("AccountMonthlyScanCounts")]
public class AccountMonthlyScanCountGetAllWithDateFiltersQuery
{
    [Required] public string ProgramId { get; set; }
    [Required] public string AccountId { get; set; }

    public DateTime? StartMonthStartDate { get; set; }
    public DateTime? EndMonthStartDate { get; set; }
}
