using Bratalor.Insights.Cloud.Domain.Registration.Aggregate;
using Bratalor.Insights.Cloud.Domain.Registration.Commands;
using Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Registration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Registration.Infrastructure
{
    /// <summary>
    /// Loads and saves Registration aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IRegistrationRepository : IAggregateRepository<RegistrationIdentifier, RegistrationAggregate, RegistrationModel, IRegistrationRequest>
    {
    }
}
