using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Aggregate;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure
{
    /// <summary>
    /// Loads and saves TermsAndConditionsAgreement aggregates.
    /// </summary>
    public interface ITermsAndConditionsAgreementRepository : IAggregateRepository<TermsAndConditionsAgreementIdentifier, TermsAndConditionsAgreementAggregate, TermsAndConditionsAgreementModel>
    {
    }
}
