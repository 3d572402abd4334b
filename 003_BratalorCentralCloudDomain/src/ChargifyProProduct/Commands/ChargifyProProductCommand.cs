/*
 * Command that sends a request of type T, restricted to IChargifyProProductRequest, to the pro
 * product link named by the identifier, with an optional user id.
 */
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands
{
    public class ChargifyProProductCommand<T> : AggregateCommand<ChargifyProProductIdentifier, T>
        where T : IChargifyProProductRequest
    {
        public ChargifyProProductCommand(ChargifyProProductIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId) { }
    }
}
