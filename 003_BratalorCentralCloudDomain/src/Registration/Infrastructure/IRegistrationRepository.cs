using Bratalor.Central.Cloud.Domain.Registration.Aggregate;
using Bratalor.Central.Cloud.Domain.Registration.Commands;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.Registration.Infrastructure
{
    /// <summary>
    /// Loads and saves registration aggregates.
    /// </summary>
    public interface IRegistrationRepository : IAggregateRepository<RegistrationIdentifier, RegistrationAggregate, RegistrationModel, IRegistrationRequest>
    {
    }
}
