/*
 * Write side for indications, with create, change and change-published requests wrapped in
 * IndicationCommand<T>; every overload returns the resulting IndicationModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de Indication.
/// </summary>
public interface IIndicationCommandHandler
{
	Task<IndicationModel> HandleAsync(IndicationCommand<IndicationCreateRequest> command, CancellationToken cancellationToken = default);

	Task<IndicationModel> HandleAsync(IndicationCommand<IndicationChangeRequest> command, CancellationToken cancellationToken = default);

	/// <summary>
	/// Published state has its own request, separate from the general change request in the
	/// overload above.
	/// </summary>
	Task<IndicationModel> HandleAsync(IndicationCommand<IndicationChangePublishedRequest> command, CancellationToken cancellationToken = default);
}
