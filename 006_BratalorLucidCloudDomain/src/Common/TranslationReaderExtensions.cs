/*
 * Fetches the translations with the given ids in one language, using a single unpaged query, and
 * returns only the items without the paging data.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class TranslationReaderExtensions
    {
        public static async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(
            this ITextTranslationQueryHandler textTranslationQueryHandler,
            List<string> translationIds,
            string language,
            CancellationToken cancellationToken = default(CancellationToken)
        )
        {
            // Paged = false asks for every match in one response, so no continuation token is
            // followed here. If the result has null Items, null is returned.
            return (await textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery
            {
                Language = language,
                Ids = translationIds,
                Paged = false,


            }, cancellationToken).ConfigureAwait(false)).Items;
        }


    }
}
