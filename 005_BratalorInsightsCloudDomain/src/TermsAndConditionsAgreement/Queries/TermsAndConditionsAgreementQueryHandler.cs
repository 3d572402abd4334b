/*
 * Answers agreement queries by passing each one, together with its cancellation token, straight to
 * the reader and returning the reader's result. The four HandleAsync overloads differ only in
 * query type, so overload resolution on the query's static type selects the reader call. The
 * handler adds no filtering, caching or validation of its own. Single-item queries return one
 * model, and the get-all query returns a paged result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Models;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries
{
    public class TermsAndConditionsAgreementQueryHandler : ITermsAndConditionsAgreementQueryHandler
	{
        private readonly ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader;

        /// <summary>
        /// The injected reader is kept for the handler's whole lifetime and is used by every
        /// overload.
        /// </summary>
        public TermsAndConditionsAgreementQueryHandler(ITermsAndConditionsAgreementReader termsAndConditionsAgreementReader)
        {
            this.termsAndConditionsAgreementReader = termsAndConditionsAgreementReader;
        }

        public async Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await termsAndConditionsAgreementReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        public async Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await termsAndConditionsAgreementReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        public async Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await termsAndConditionsAgreementReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// The reader, not this method, interprets the paging and filter fields of the query.
        /// </summary>
        public async Task<PagedResult<TermsAndConditionsAgreementModel>> HandleAsync(TermsAndConditionsAgreementGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await termsAndConditionsAgreementReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
