/*
 * Command contract for text verification, overloaded on the request wrapped in
 * TextVerificationCommand.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextVerification.Models;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Commands
{
	public interface ITextVerificationCommandHandler
	{
		/// <summary>
		/// Only code generation returns a TextVerificationModel; verify and send complete with a
		/// bare Task, so their outcome shows only as completion or a fault.
		/// </summary>
		Task<TextVerificationModel> HandleAsync(TextVerificationCommand<TextVerificationGenerateCodeRequest> command, CancellationToken cancellationToken = default);

		Task HandleAsync(TextVerificationCommand<TextVerificationVerifyCodeRequest> command, CancellationToken cancellationToken = default);

		Task HandleAsync(TextVerificationCommand<TextVerificationSendRequest> command, CancellationToken cancellationToken = default);
	}
}
