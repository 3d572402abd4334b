/*
 * Write contract for Compass2 product records. The add and change overloads return
 * ChargifyCompass2ProductModel, and the third returns a MetafieldModel. Each takes the same
 * generic command type closed over a different request, so the request's static type selects the
 * overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands;

public interface IChargifyCompass2ProductCommandHandler
{
    Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductAddRequest> command, CancellationToken cancellationToken = default);
    Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductChangeRequest> command, CancellationToken cancellationToken = default);
    Task<MetafieldModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default);
}
