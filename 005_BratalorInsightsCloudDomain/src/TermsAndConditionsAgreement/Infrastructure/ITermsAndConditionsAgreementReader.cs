/*
 * Infrastructure-level reader for agreements, overloaded on query type: by id, by id through a
 * separate cache-named query, by id and version, and a paged listing.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Models;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure
{
	public interface ITermsAndConditionsAgreementReader
	{
		Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Has its own query type, so this overload, and any behaviour tied to it, is chosen by
        /// which query class the caller builds rather than by a flag on the plain by-id query.
        /// </summary>
        Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);

        Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);

		Task<PagedResult<TermsAndConditionsAgreementModel>> HandleAsync(TermsAndConditionsAgreementGetAllQuery query, CancellationToken cancellationToken = default);
	}
}
