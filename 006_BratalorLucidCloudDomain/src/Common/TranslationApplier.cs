using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    /// <summary>
    /// Puts a language's translations over the English texts of read models, as the system
    /// category options do; a text without a translation keeps its English value.
    /// </summary>
    public static class TranslationApplier
    {
        public static async Task ApplyAsync<T>(
            ILanguageQueryHandler languageQueryHandler,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            IEnumerable<T> items,
            string language,
            CancellationToken cancellationToken,
            Func<T, IEnumerable<(string Key, Action<string> Set)>> texts)
        {
            // English is the source language, so nothing is looked up for it.
            if (items == null || !items.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return;
            }

            // An unknown language fails here rather than quietly returning English.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            var textsByItem = items.Select(texts).SelectMany(t => t).ToList();
            var keys = textsByItem.Select(t => t.Key).Distinct().ToList();
            var translations = (await textTranslationQueryHandler.GetTranslationsAsync(keys, language, cancellationToken).ConfigureAwait(false))
                ?.ToDictionary(t => t.Id, t => t.Text) ?? new Dictionary<string, string>();

            foreach (var text in textsByItem)
            {
                if (translations.TryGetValue(text.Key, out var translated))
                {
                    text.Set(translated);
                }
            }
        }
    }
}
