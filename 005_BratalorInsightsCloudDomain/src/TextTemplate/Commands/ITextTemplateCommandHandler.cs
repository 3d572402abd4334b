/*
 * Write contract for text templates, overloaded on the request wrapped in TextTemplateCommand.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands
{
	public interface ITextTemplateCommandHandler
	{
		Task<TextTemplateModel> HandleAsync(TextTemplateCommand<TextTemplateAddRequest> command, CancellationToken cancellationToken = default);

		Task<TextTemplateModel> HandleAsync(TextTemplateCommand<TextTemplateChangeRequest> command, CancellationToken cancellationToken = default);

		/// <summary>
		/// Returns a PopulatedTextTemplateModel rather than a TextTemplateModel, so this overload
		/// produces a result type separate from the template itself.
		/// </summary>
		Task<PopulatedTextTemplateModel> HandleAsync(TextTemplateCommand<TextTemplateCreatePopulatedTextTemplateRequest> command, CancellationToken cancellationToken = default);

		/// <summary>
		/// Yields a TextTemplateSendResponseModel instead of a template model.
		/// </summary>
		Task<TextTemplateSendResponseModel> HandleAsync(TextTemplateCommand<TextTemplateSendRequest> command, CancellationToken cancellationToken = default);

		/// <summary>
		/// Archive state changes through its own request type and returns the template model, like
		/// add and change.
		/// </summary>
		Task<TextTemplateModel> HandleAsync(TextTemplateCommand<TextTemplateChangeArchivedRequest> command, CancellationToken cancellationToken = default);
	}
}
