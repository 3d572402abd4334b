/*
 * Binds a monthly account scan count identifier, a request and the acting user id into one
 * command; T must implement IMonthlyAccountScanCountRequest, as
 * MonthlyAccountScanCountCreateRequest does.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands.Requests;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands;

public class MonthlyAccountScanCountCommand<T> : AggregateCommand<MonthlyAccountScanCountIdentifier, T>
    where T : IMonthlyAccountScanCountRequest
{
    public MonthlyAccountScanCountCommand(MonthlyAccountScanCountIdentifier identifier, T request, string userId)
        : base(identifier, request, userId)
    {
    }
}
