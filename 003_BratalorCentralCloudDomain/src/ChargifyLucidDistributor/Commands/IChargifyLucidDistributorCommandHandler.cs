/*
 * Write contract for Lucid distributor records. The add and change overloads return
 * ChargifyLucidDistributorModel, and the third returns a MetafieldModel. A single generic command
 * type is closed over three request types, so the request's static type selects the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Models;
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands;

public interface IChargifyLucidDistributorCommandHandler
{
    Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorAddRequest> command, CancellationToken cancellationToken = default);
    Task<ChargifyLucidDistributorModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorChangeRequest> command, CancellationToken cancellationToken = default);
    Task<MetafieldModel> HandleAsync(ChargifyLucidDistributorCommand<ChargifyLucidDistributorUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default);
}
