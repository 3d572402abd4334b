/*
 * Machine translation contract taking a target language and either one text or many texts. A flag
 * marks the input as HTML; it defaults to false, which means plain text.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IMachineTranslator
    {
        Task<string> TranslateAsync(string language, string text, bool isHtml = false,
            CancellationToken cancellationToken = default);
            
        Task<IEnumerable<string>> TranslateAllAsync(string language, IEnumerable<string> texts, bool isHtml = false,
            CancellationToken cancellationToken = default);
    }
}
