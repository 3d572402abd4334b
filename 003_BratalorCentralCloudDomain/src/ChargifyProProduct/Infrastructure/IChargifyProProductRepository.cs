using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Infrastructure
{
    /// <summary>
    /// Loads and saves chargify pro product aggregates.
    /// </summary>
    public interface IChargifyProProductRepository : IAggregateRepository<ChargifyProProductIdentifier, ChargifyProProductAggregate, ChargifyProProductModel>
    {
    }
}
