/*
 * Pairs a program-level monthly scan count request with its identifier and an optional acting user
 * id, null by default, as one command.
 */
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands;

public class MonthlyScanCountCommand<T> : AggregateCommand<MonthlyScanCountIdentifier, T> where T : IMonthlyScanCountRequest
{
    public MonthlyScanCountCommand(
        MonthlyScanCountIdentifier identifier,
        T request,
        string userId = null)
        : base(identifier, request, userId)
    {
    }
}
