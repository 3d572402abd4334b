/*
 * Query contract for agreements with the same four lookups as ITermsAndConditionsAgreementReader
 * in a different order; the order has no effect because the query type alone selects the overload.
 * Only the listing returns PagedResult, every other overload yields a single model.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Models;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries
{
	public interface ITermsAndConditionsAgreementQueryHandler
	{
		Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);

		Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<TermsAndConditionsAgreementModel>> HandleAsync(TermsAndConditionsAgreementGetAllQuery query, CancellationToken cancellationToken = default);
	}
}
