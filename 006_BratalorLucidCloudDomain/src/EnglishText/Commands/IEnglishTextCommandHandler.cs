/*
 * Write side for English texts: add, change and remove requests are each wrapped in
 * EnglishTextCommand<T>, and the wrapped request type decides which HandleAsync overload runs.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Commands;

/// <summary>
/// Define una interface para el manejador de comandos de EnglishText.
/// </summary>
public interface IEnglishTextCommandHandler
{
	Task<EnglishTextModel> HandleAsync(EnglishTextCommand<EnglishTextAddRequest> command, CancellationToken cancellationToken = default);
	Task<EnglishTextModel> HandleAsync(EnglishTextCommand<EnglishTextChangeRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Unlike add and change, removal returns a bare Task, so callers get no EnglishTextModel back.
	/// </summary>
	Task HandleAsync(EnglishTextCommand<EnglishTextRemoveRequest> command, CancellationToken cancellationToken = default);
}
