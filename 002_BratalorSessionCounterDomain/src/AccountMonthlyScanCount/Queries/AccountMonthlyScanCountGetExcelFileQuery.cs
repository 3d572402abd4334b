/*
 * Names the program and account whose records the handler exports as Excel bytes.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

public class AccountMonthlyScanCountGetExcelFileQuery
{
    [Required] public string ProgramId { get; set; }
    [Required] public string AccountId { get; set; }
}
