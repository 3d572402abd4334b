/*
 * Write contract for add-on records with only add and change overloads, both returning
 * ChargifyProAddonModel. Unlike the product and distributor handlers, it has no metafield-update
 * overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models;
using Bratalor.Chargify.Domain.Metafield.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Commands;

public interface IChargifyProAddonCommandHandler
{
    Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonCommand<ChargifyProAddonAddRequest> command, CancellationToken cancellationToken = default);
    Task<ChargifyProAddonModel> HandleAsync(ChargifyProAddonCommand<ChargifyProAddonChangeRequest> command, CancellationToken cancellationToken = default);
}
