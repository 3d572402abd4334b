/*
 * Gathers paged reads into a full list or a single item by calling a page function supplied by the
 * caller. Each returned continuation token is fed into the next call until a null token comes
 * back. GetAllWithIdsAsync adds id batching and starts paging again for each batch. GetSingleAsync
 * stops at the first item it finds and throws ObjectNotFoundException when none appears.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class AggregateReaderIterator
    {
        public static async Task<IEnumerable<T>> GetAllAsync<T>(Func<PageParametersModel, Task<PagedResult<T>>> getAllAsync, int maxItemCount = 1000) where T : class
        {
            var items = new List<T>();

            var continuationToken = (string)null;

            do
            {
                var pageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = maxItemCount
                };

                var result = await getAllAsync(pageParameters).ConfigureAwait(false);
                if (result.Items != null && result.Items.Any())
                {
                    items.AddRange(result.Items);
                }

                // Only a null token ends the loop; an empty string is sent back as the next token.
                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            } while (true);

            return items;
        }

        /// <summary>
        /// Ids are split into batches of chunkSize, 400 by default, and each batch is paged to the
        /// end: 1000 ids give passes of 400, 400 and 200. With null or empty ids the function is
        /// still called, once per page, with a null id list.
        /// </summary>
        public static async Task<IEnumerable<T>> GetAllWithIdsAsync<T>(Func<PageParametersModel, IEnumerable<string>, Task<PagedResult<T>>> getAllAsync, IEnumerable<string> ids, int maxItemCount = 1000, int chunkSize = 400) where T : class
        {
            var items = new List<T>();

            IEnumerable<IEnumerable<string>> idsLists = new List<List<string>> { null };
            if (ids != null && ids.Any())
            {
                idsLists = ids.ChunkBy(chunkSize);
            }

            foreach (var idsList in idsLists)
            {
                // The token is reset for each batch because a token from one id filter does not
                // apply to another.
                var continuationToken = (string)null;

                do
                {
                    var pageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = maxItemCount
                    };

                    var result = await getAllAsync(pageParameters, idsList).ConfigureAwait(false);
                    if (result.Items != null && result.Items.Any())
                    {
                        items.AddRange(result.Items);
                    }

                    if (result.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = result.ContinuationToken;
                } while (true);
            }

            return items;
        }

        /// <summary>
        /// Asks for one item per page and moves past empty pages while a token exists. It returns
        /// the first item in the reader's order and does not check for further items.
        /// </summary>
        public static async Task<T> GetSingleAsync<T>(Func<PageParametersModel, Task<PagedResult<T>>> getAllAsync, string notFoundMessage) where T : class
        {
            T result = null;

            var continuationToken = (string)null;

            do
            {
                var pageParameters = new PageParametersModel
                {
                    MaxItemCount = 1,
                    ContinuationToken = continuationToken
                };

                var partialResult = await getAllAsync(pageParameters).ConfigureAwait(false);
                result = partialResult.Items?.FirstOrDefault() ?? null;
                if (result != null || partialResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = partialResult.ContinuationToken;
            } while (true);

            // Reached both when every page was empty and when the first page had no token. The
            // message is passed through unchanged.
            if (result == null)
            {
                throw new ObjectNotFoundException(notFoundMessage);
            }

            return result;
        }
    }
}
