/*
 * Write contract for Insights distributor records. The add and change overloads return
 * ChargifyInsightsDistributorModel, and the third returns a MetafieldModel. All three take one
 * generic command type closed over a different request, so the compiler picks the overload from
 * the request's static type.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models;
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands;

public interface IChargifyInsightsDistributorCommandHandler
{
    Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorAddRequest> command, CancellationToken cancellationToken = default);
    Task<ChargifyInsightsDistributorModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorChangeRequest> command, CancellationToken cancellationToken = default);
    Task<MetafieldModel> HandleAsync(ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default);
}
