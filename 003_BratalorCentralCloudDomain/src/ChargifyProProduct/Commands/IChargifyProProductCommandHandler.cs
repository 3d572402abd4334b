/*
 * Write contract for Pro product records with only add and change overloads, both returning
 * ChargifyProProductModel. It has no metafield-update overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models;
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Commands;

public interface IChargifyProProductCommandHandler
{
    Task<ChargifyProProductModel> HandleAsync(ChargifyProProductCommand<ChargifyProProductAddRequest> command, CancellationToken cancellationToken = default);
    Task<ChargifyProProductModel> HandleAsync(ChargifyProProductCommand<ChargifyProProductChangeRequest> command, CancellationToken cancellationToken = default);
}
