/*
 * Pairs an account monthly scan count request with its identifier and an optional acting user id,
 * null by default, as one command for the base command type.
 */
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands;

public class AccountMonthlyScanCountCommand<T> : AggregateCommand<AccountMonthlyScanCountIdentifier, T> where T : IAccountMonthlyScanCountRequest
{
    public AccountMonthlyScanCountCommand(
        AccountMonthlyScanCountIdentifier identifier,
        T request,
        string userId = null)
        : base(identifier, request, userId)
    {
    }
}
