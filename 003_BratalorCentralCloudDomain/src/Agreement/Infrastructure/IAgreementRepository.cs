using Bratalor.Central.Cloud.Domain.Agreement.Aggregate;
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.Agreement.Infrastructure
{
    /// <summary>
    /// Loads and saves agreement aggregates.
    /// </summary>
    public interface IAgreementRepository : IAggregateRepository<AgreementIdentifier, AgreementAggregate, AgreementModel>
    {
    }
}
