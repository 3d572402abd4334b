using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

/// <summary>
/// Both dates are optional; a date left null does not limit the results on that side.
/// </summary>
[Identifier("AccountMonthlyScanCounts")]
public class AccountMonthlyScanCountGetAllWithDateFiltersQuery
{
    [Required] public string ProgramId { get; set; }
    [Required] public string AccountId { get; set; }

    public DateTime? StartMonthStartDate { get; set; }
    public DateTime? EndMonthStartDate { get; set; }
}
