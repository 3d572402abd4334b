using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Infrastructure
{
    /// <summary>
    /// Loads and saves chargify compass5 product aggregates.
    /// </summary>
    public interface IChargifyCompass5ProductRepository : IAggregateRepository<ChargifyCompass5ProductIdentifier, ChargifyCompass5ProductAggregate, ChargifyCompass5ProductModel>
    {
    }
}
