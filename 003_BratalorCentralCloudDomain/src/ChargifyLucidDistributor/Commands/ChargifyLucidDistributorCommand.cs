/*
 * Generic command that pairs a distributor identifier with a request limited to
 * IChargifyLucidDistributorRequest types, plus an optional user id, all handed unchanged to the
 * base command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands
{
    public class ChargifyLucidDistributorCommand<T> : AggregateCommand<ChargifyLucidDistributorIdentifier, T>
       where T : IChargifyLucidDistributorRequest
    {
        public ChargifyLucidDistributorCommand(ChargifyLucidDistributorIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}
