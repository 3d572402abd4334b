using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Infrastructure;

/// <summary>
/// Loads and saves AccountDevice aggregates.
/// </summary>
public interface IAccountDeviceRepository : IAggregateRepository<AccountDeviceIdentifier, AccountDeviceAggregate, AccountDeviceModel>
{
}
