/*
 * Command contract for text translations, with add and change overloads. Each is a
 * TextTranslationCommand over its request type and returns the resulting TextTranslationModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands
{

    public interface ITextTranslationCommandHandler
    {
        Task<TextTranslationModel> HandleAsync(TextTranslationCommand<TextTranslationAddRequest> command, CancellationToken cancellationToken = default);
        Task<TextTranslationModel> HandleAsync(TextTranslationCommand<TextTranslationChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
