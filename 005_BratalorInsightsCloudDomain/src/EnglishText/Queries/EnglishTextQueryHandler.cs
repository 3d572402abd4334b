/*
 * Answers English text queries by handing them to the reader. By-id and paged list queries pass
 * straight through. An unpaged list query instead repeats reader calls, one chunk of Ids and one
 * page at a time, and gathers every item into one result with no continuation token. The unpaged
 * path changes the passed query object, leaving PageParameters and Ids set to the values of the
 * last reader call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.EnglishText.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Queries
{
    public class EnglishTextQueryHandler : IEnglishTextQueryHandler
    {
        private readonly IEnglishTextReader englishTextReader;

        public EnglishTextQueryHandler(IEnglishTextReader englishTextReader)
        {
            this.englishTextReader = englishTextReader;
        }

        public async Task<EnglishTextModel> HandleAsync(EnglishTextGetByIdQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            return await this.englishTextReader.HandleAsync(query, cancellationToken)
                             .ConfigureAwait(false);
        }

        public async Task<PagedResult<EnglishTextModel>> HandleAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            if (query.Paged)
            {
                return await this.englishTextReader.HandleAsync(query, cancellationToken)
                                 .ConfigureAwait(false);
            }

            var englishTexts = await this.GetAllAsync(query, cancellationToken)
                                         .ConfigureAwait(false);

            return new PagedResult<EnglishTextModel>
            {
                ContinuationToken = null,
                Items = englishTexts ?? new List<EnglishTextModel>()
            };
        }

        private async Task<IEnumerable<EnglishTextModel>> GetAllAsync(EnglishTextGetAllQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            var englishTextModels = new List<EnglishTextModel>();
            // A null Ids list is treated as empty, and ChunkBy(100) splits the Ids so the reader
            // receives them in groups.
            var chunks = (query.Ids ?? new List<string>()).ChunkBy(100);

            // With no Ids there would be no chunk and so no reader call, so a single null chunk
            // forces one pass with Ids set to null.
            if (chunks == null || !chunks.Any())
            {
                chunks = new List<IEnumerable<string>> {null};
            }

            foreach (var chunk in chunks)
            {
                string continuationToken = null;

                do
                {
                    // Each round builds a new page request for up to 1000 items, resuming from the
                    // previous page's continuation token, which is null on the first round.
                    query.PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1000
                    };

                    query.Ids = chunk;

                    var page = await this.englishTextReader.HandleAsync(query, cancellationToken)
                                         .ConfigureAwait(false);

                    if (page.Items != null && page.Items.Any())
                    {
                        englishTextModels.AddRange(page.Items);
                    }

                    // A null token ends paging for this chunk, so a chunk whose items fill three
                    // pages makes three reader calls before the next chunk starts.
                    if (page.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = page.ContinuationToken;

                } while (true);
            }

            return englishTextModels;
        }
    }
}
