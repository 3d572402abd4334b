/*
 * Gathers results from paged reads that use continuation tokens, by calling a page delegate
 * supplied by the caller. Each method builds page parameters, awaits the delegate and then
 * collects or checks the items. It keeps going until the returned token is null, and each non-null
 * token is passed into the next call. GetAllWithIdsAsync adds an outer loop over id chunks and
 * starts a fresh token for each chunk. GetSingleAsync and GetFirstAsync ask for one item per page
 * and throw ObjectNotFoundException when nothing is found. The two GetSumAsync overloads add up a
 * value from each page instead of collecting items.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common
{
    public static class AggregateReaderIterator
    {
        /// <summary>
        /// Collects every item from every page into one list. Only a null continuation token ends
        /// the loop, so paging goes on for as long as the delegate keeps returning a token.
        /// </summary>
        public static async Task<IEnumerable<T>> GetAllAsync<T>(Func<PageParametersModel, Task<PagedResult<T>>> getAllAsync, int maxItemCount = 1000)
            where T : class
        {
            var all = new List<T>();
            // A null token asks for the first page.
            string continuationToken = null;
            while (true)
            {
                var parameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = maxItemCount
                };

                var result = await getAllAsync(parameters).ConfigureAwait(false);
                if (result.Items != null && result.Items.Any())
                {
                    all.AddRange(result.Items);
                }
                // A page can be empty or have null Items and still carry a token, so emptiness
                // alone does not stop the loop.
                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            return all;
        }

        /// <summary>
        /// Splits ids with ChunkBy(chunkSize) and pages each chunk through to its end before
        /// starting the next. Results from all chunks are added to one list.
        /// </summary>
        public static async Task<IEnumerable<T>> GetAllWithIdsAsync<T>(Func<PageParametersModel, IEnumerable<string>, Task<PagedResult<T>>> getAllAsync, IEnumerable<string> ids, int maxItemCount = 1000, int chunkSize = 400)
            where T : IAggregateModel
        {
            var all = new List<T>();

            // The default of one null chunk means null or empty ids still produce one unfiltered
            // paging run, with a null id list, instead of no calls at all.
            IEnumerable<IEnumerable<string>> chunks = new List<List<string>> { null };
            if (ids != null && ids.Any())
            {
                chunks = ids.ChunkBy(chunkSize);
            }

            foreach (var chunk in chunks)
            {
                // The token is reset for each chunk because a token only belongs to that chunk's
                // query.
                string continuationToken = null;
                while (true)
                {
                    var parameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = maxItemCount
                    };

                    var result = await getAllAsync(parameters, chunk).ConfigureAwait(false);
                    if (result.Items != null && result.Items.Any())
                    {
                        all.AddRange(result.Items);
                    }
                    if (result.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = result.ContinuationToken;
                }
            }

            return all;
        }

        /// <summary>
        /// Asks for one item per page and walks every page, because the single match has to be
        /// unique across all of them. More than one item on a page, or a second match on a later
        /// page, throws ObjectNotFoundException tagged "GetSingle.MoreThanOne". No match at all
        /// throws it untagged.
        /// </summary>
        public static async Task<T> GetSingleAsync<T>(Func<PageParametersModel, Task<PagedResult<T>>> getAllAsync, string notFoundMessage)
            where T : class
        {
            string continuationToken = null;
            T model = null;
            while (true)
            {
                var parameters = new PageParametersModel { MaxItemCount = 1, ContinuationToken = continuationToken };
                var result = await getAllAsync(parameters).ConfigureAwait(false);

                if (result.Items != null && result.Items.Count() > 1) // Spotlight might have multiple objects sharing the same id if records are being tracked across instances
                {
                    throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException(notFoundMessage).AddToData("GetSingle.MoreThanOne");
                }
                else if (result.Items != null && result.Items.Count() == 1)
                {
                    if (model != null) // in case of multiple continuation tokens mulitple records
                    {
                        throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException(notFoundMessage).AddToData("GetSingle.MoreThanOne");
                    }

                    model = result.Items.Single();
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            // Reached only after the last page, once every page has been checked for duplicates.
            if (model == null)
            {
                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException(notFoundMessage);
            }

            return model;
        }

        /// <summary>
        /// Returns the first item of the first page that is not empty and stops paging there. It
        /// throws only when the last page, the one with a null token, is also empty.
        /// </summary>
        public static async Task<T> GetFirstAsync<T>(Func<PageParametersModel, Task<PagedResult<T>>> getAllAsync, string notFoundMessage)
            where T : class
        {
            string continuationToken = null;
            while (true)
            {
                var parameters = new PageParametersModel { MaxItemCount = 1, ContinuationToken = continuationToken };
                var result = await getAllAsync(parameters).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    return result.Items.First();
                }

                if (result.ContinuationToken == null)
                {
                    throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException(notFoundMessage);
                }

                continuationToken = result.ContinuationToken;
            }
        }

        /// <summary>
        /// Adds each page's int Value until the token is null. For example, pages returning 3, 5
        /// and 2 give 10. The delegate gets the raw token string, not page parameters.
        /// </summary>
        public static async Task<int> GetSumAsync(Func<string, Task<IntWithContinuationTokenResultModel>> getSumAsync)
        {
            int sum = 0;
            string continuationToken = null;
            while (true)
            {

                var reslt = await getSumAsync(continuationToken).ConfigureAwait(false);

                sum += reslt.Value;

                if (reslt.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = reslt.ContinuationToken;
            }

            return sum;
        }

        /// <summary>
        /// The decimal version of the sum above. Decimal addition throws OverflowException if the
        /// total goes beyond the decimal range.
        /// </summary>
        public static async Task<decimal> GetSumAsync(Func<string, Task<DecimalWithContinuationTokenResultModel>> getSumAsync)
        {
            decimal sum = 0;
            string continuationToken = null;
            while (true)
            {

                var reslt = await getSumAsync(continuationToken).ConfigureAwait(false);

                sum += reslt.Value;

                if (reslt.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = reslt.ContinuationToken;
            }

            return sum;
        }
    }
}
