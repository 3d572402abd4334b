/*
 * Write contract for Compass5 product records. The add and change overloads return
 * ChargifyCompass5ProductModel, and the third returns a MetafieldModel. One generic command type
 * is closed over three request types, so the request's static type chooses the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands;

public interface IChargifyCompass5ProductCommandHandler
{
    Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductAddRequest> command, CancellationToken cancellationToken = default);
    Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductChangeRequest> command, CancellationToken cancellationToken = default);
    Task<MetafieldModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default);
}
