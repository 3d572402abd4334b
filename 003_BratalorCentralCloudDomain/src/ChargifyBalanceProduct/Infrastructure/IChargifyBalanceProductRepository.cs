using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Infrastructure
{
    /// <summary>
    /// Loads and saves chargify balance product aggregates.
    /// </summary>
    public interface IChargifyBalanceProductRepository : IAggregateRepository<ChargifyBalanceProductIdentifier, ChargifyBalanceProductAggregate, ChargifyBalanceProductModel>
    {
    }
}
