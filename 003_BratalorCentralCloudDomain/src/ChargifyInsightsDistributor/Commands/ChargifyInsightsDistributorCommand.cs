/*
 * Wraps a request of type T with the identifier of the record it targets and an optional user id,
 * and passes all three to the base aggregate command.
 */
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands
{
    public class ChargifyInsightsDistributorCommand<T> : AggregateCommand<ChargifyInsightsDistributorIdentifier, T>
        where T : IChargifyInsightsDistributorRequest
    {
        public ChargifyInsightsDistributorCommand(ChargifyInsightsDistributorIdentifier identifier, T request,
            string userId = null) :
            base(identifier, request, userId)
        {
        }
    }
}
