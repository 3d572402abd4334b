/*
 * Machine translation into a target language for one text or a sequence of texts. isHtml defaults
 * to false, so plain text is assumed unless it is set.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IMachineTranslator
{
    Task<string> TranslateAsync(
        string language,
        string text,
        bool isHtml = false,
        CancellationToken cancellationToken = default);

    Task<IEnumerable<string>> TranslateAllAsync(
        string language,
        IEnumerable<string> texts,
        bool isHtml = false,
        CancellationToken cancellationToken = default);
}
