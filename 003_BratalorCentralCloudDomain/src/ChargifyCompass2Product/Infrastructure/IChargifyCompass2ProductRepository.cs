using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Infrastructure
{
    /// <summary>
    /// Loads and saves chargify compass2 product aggregates.
    /// </summary>
    public interface IChargifyCompass2ProductRepository : IAggregateRepository<ChargifyCompass2ProductIdentifier, ChargifyCompass2ProductAggregate, ChargifyCompass2ProductModel>
    {
    }
}
