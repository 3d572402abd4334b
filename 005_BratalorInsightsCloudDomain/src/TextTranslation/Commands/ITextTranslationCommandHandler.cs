/*
 * Write contract for text translations: add and change requests, each wrapped in
 * TextTranslationCommand and each returning a TextTranslationModel, with the overload chosen by
 * the generic request type.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Commands
{
	public interface ITextTranslationCommandHandler
	{
		Task<TextTranslationModel> HandleAsync(TextTranslationCommand<TextTranslationAddRequest> command, CancellationToken cancellationToken = default);

		Task<TextTranslationModel> HandleAsync(TextTranslationCommand<TextTranslationChangeRequest> command, CancellationToken cancellationToken = default);
	}
}
