/*
 * Write contract for terms-and-conditions agreements: add and change requests, each wrapped in
 * TermsAndConditionsAgreementCommand and each returning a TermsAndConditionsAgreementModel. The
 * generic request type alone selects the overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Models;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands
{
	public interface ITermsAndConditionsAgreementCommandHandler
	{
		Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementCommand<TermsAndConditionsAgreementAddRequest> command, CancellationToken cancellationToken = default);

		Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementCommand<TermsAndConditionsAgreementChangeRequest> command, CancellationToken cancellationToken = default);
	}
}
