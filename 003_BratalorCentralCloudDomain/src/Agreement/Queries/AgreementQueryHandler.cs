/*
 * Answers agreement read queries by passing each one straight to the agreement reader and
 * returning its result unchanged. It adds no validation, paging or joining of its own.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Agreement.Infrastructure;
using Bratalor.Central.Cloud.Domain.Agreement.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Agreement.Queries
{
    public class AgreementQueryHandler : IAgreementQueryHandler
    {
        private readonly IAgreementReader agreementReader;

        public AgreementQueryHandler(IAgreementReader agreementReader)
        {
            this.agreementReader = agreementReader;
        }

        /// <summary>
        /// Fetches an agreement by id and version; the reader performs the lookup.
        /// </summary>
        public async Task<AgreementModel> HandleAsync(
            AgreementGetByIdAndVersionQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await agreementReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Plain lookup by id, separate from the cached variant below.
        /// </summary>
        public async Task<AgreementModel> HandleAsync(
            AgreementGetByIdQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await agreementReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Lookup by id through the cache query; any caching is decided by the reader.
        /// </summary>
        public async Task<AgreementModel> HandleAsync(
            AgreementGetByIdWithCacheQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await agreementReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Returns one page of agreements; callers follow the result's ContinuationToken to get
        /// further pages.
        /// </summary>
        public async Task<PagedResult<AgreementModel>> HandleAsync(
            AgreementGetAllQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await agreementReader
                .HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
