/*
 * Asks for an account's scan count records within a program. Paged starts true, so a caller must
 * set it false for the handler to follow continuation tokens and return every page.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Queries;

[Identifier("AccountMonthlyScanCounts")]
public class AccountMonthlyScanCountGetAllQuery
{
    public AccountMonthlyScanCountGetAllQuery()
    {
        this.Paged = true;
    }

    [Required] public string ProgramId { get; set; }
    [Required] public string AccountId { get; set; }

    public PageParametersModel PageParameters { get; set; }
    public bool Paged { get; set; }
}
