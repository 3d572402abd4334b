/*
 * Answers English text queries through the reader. A lookup by id and a paged list go straight to
 * the reader. An unpaged list query becomes many reader calls: the ids are split into chunks, each
 * chunk is paged with continuation tokens, and every returned item is gathered into one result
 * without a continuation token.
 */
using Bratalor.Lucid.Cloud.Domain.EnglishText.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Queries
{
    public class EnglishTextQueryHandler : IEnglishTextQueryHandler
    {
        private readonly IEnglishTextReader englishTextReader;

        public EnglishTextQueryHandler(IEnglishTextReader englishTextReader)
        {
            this.englishTextReader = englishTextReader;
        }

        public async Task<EnglishTextModel?> HandleAsync(EnglishTextGetByIdQuery query, CancellationToken cancellationToken = default) => await this.englishTextReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        public async Task<PagedResult<EnglishTextModel>?> HandleAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Only a Paged value of true returns a single reader page; any other value fetches
            // every page.
            if (query.Paged == true)
            {
                return await this.englishTextReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var englishTexts = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            // The combined list is returned with a null token, so callers see it as the last page.
            return new PagedResult<EnglishTextModel>
            {
                ContinuationToken = null,
                Items = englishTexts ?? new List<EnglishTextModel>()
            };
        }

        /// <summary>
        /// Overwrites query.Ids and query.PageParameters on each pass, so afterwards the caller's
        /// query object holds the last chunk and page settings.
        /// </summary>
        private async Task<IEnumerable<EnglishTextModel>> GetAllAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var englishTextIds = query.Ids ?? new List<string>();
            var chunks = englishTextIds.ChunkBy(100);

            // With no ids, a single null chunk makes the loop run once with Ids set to null,
            // instead of skipping the reader entirely.
            if (chunks == null || chunks.Any() == false)
            {
                chunks = new List<IEnumerable<string>?> { null };
            }

            var allEnglishTexts = new List<EnglishTextModel>();

            foreach (var chunk in chunks)
            {
                string? continuationToken = null;

                // Each page asks for up to 1000 items. The loop stops only when the reader returns
                // a null continuation token, so an empty page that still carries a token keeps the
                // loop going.
                while (true)
                {   
                    query.PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    };
                    query.Ids = chunk;

                    var englishTexts = await this.englishTextReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

                    if (englishTexts.Items != null && englishTexts.Items.Any())
                    {
                        allEnglishTexts.AddRange(englishTexts.Items);
                    }

                    if (englishTexts.ContinuationToken == null)
                    {
                        break;
                    }
                    continuationToken = englishTexts.ContinuationToken;
                }
            }

            return allEnglishTexts;
        }
    }
}
