/*
 * Generic command that pairs a ChargifyBalanceProductIdentifier with a request of type T, limited
 * to IChargifyBalanceProductRequest, and passes both plus the optional user id to
 * AggregateCommand.
 */
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands
{
    public class ChargifyBalanceProductCommand<T> : AggregateCommand<ChargifyBalanceProductIdentifier, T> where T : IChargifyBalanceProductRequest
    {
        public ChargifyBalanceProductCommand(ChargifyBalanceProductIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
