/*
 * Write contract for balance-product records. The add and change overloads return the resulting
 * ChargifyBalanceProductModel, and the third returns a MetafieldModel. All three take the same
 * generic command type closed over a different request type, so the compiler picks the overload
 * from the request's static type.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models;
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands;

public interface IChargifyBalanceProductCommandHandler
{
    Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductAddRequest> command, CancellationToken cancellationToken = default);
    Task<ChargifyBalanceProductModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductChangeRequest> command, CancellationToken cancellationToken = default);
    Task<MetafieldModel> HandleAsync(ChargifyBalanceProductCommand<ChargifyBalanceProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default);
}
