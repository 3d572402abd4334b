/*
 * Wraps an add-on request with its ChargifyProAddonIdentifier and optional user id, and passes all
 * three unchanged to the AggregateCommand base.
 */
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands
{
    public class ChargifyProAddonCommand<T> : AggregateCommand<ChargifyProAddonIdentifier, T> where T : IChargifyProAddonRequest
    {
        public ChargifyProAddonCommand(ChargifyProAddonIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
